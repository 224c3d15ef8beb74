/*
 * Sets the camera's orthographic half-height to half the canvas reference height, so a 1080-high
 * reference shows 1080 world units vertically. It then centres the camera on x and y while keeping
 * its z.
 */
using UnityEngine;
using UnityEngine.UI;

public class CameraScaler : MonoBehaviour
{
    [SerializeField]
    private CanvasScaler _canvasScaler;
    [SerializeField]
    private Camera _camera;

    private void Awake()
    {
        _camera.orthographicSize = _canvasScaler.referenceResolution.y * 0.5f;
        Vector3 position = Vector3.zero;
        position.z = _camera.transform.localPosition.z;
        _camera.transform.localPosition = position;
    }
}
