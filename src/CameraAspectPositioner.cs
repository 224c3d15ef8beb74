/*
 * Chooses one of two serialized local poses for this object at Start, based on the camera's
 * width-to-height aspect.
 */
using UnityEngine;

public class CameraAspectPositioner : MonoBehaviour
{
    [SerializeField]
    private Camera _camera;
    [SerializeField]
    private Vector3 _ipadPosition;
    [SerializeField]
    private Quaternion _ipadRotation;
    [SerializeField]
    private Vector3 _iphonePosition;
    [SerializeField]
    private Quaternion _iphoneRotation;
    private float _ipadAspect = 1.4f;
	void Start ()
    {
        float aspect = _camera.aspect;
        // Values below 1.4 pick the iPad pose, so a 4:3 landscape view (1.33) or any portrait view
        // qualifies, while 16:9 (1.78) picks the iPhone pose.
        if (aspect < _ipadAspect)
        {
            transform.localPosition = _ipadPosition;
            transform.localRotation = _ipadRotation;
        }
        else
        {
            transform.localPosition = _iphonePosition;
            transform.localRotation = _iphoneRotation;
        }
    }
}
