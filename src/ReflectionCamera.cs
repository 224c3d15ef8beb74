/*
 * Renders a mirrored view for planar reflections about the horizontal plane at ground_y. Each
 * Update places this camera at the followed camera's position mirrored across the plane and aims
 * it at the mirror of where that camera looks. OnPreCull flips the projection vertically.
 * OnPreRender and OnPostRender invert culling around this camera's render and set the global
 * shader flags.
 */
using UnityEngine;

public class ReflectionCamera : MonoBehaviour {
	
	private const string REFLECTIONS_KEY = "reflections";
	[SerializeField] private Camera _followCamera;
	[SerializeField] private Camera _thisCamera;
	[SerializeField] private float _lowestFPSAllowed;
	
	public RenderTexture Texture;
	public float ground_y;

	public void Start()
	{
		// Viewport height is height/width, e.g. 1080/1920 = 0.5625 on a landscape screen;
		// _screenAspect passes shaders the inverse ratio.
		_thisCamera.rect = new Rect(0,0,1,Screen.height/(float)Screen.width);
		Shader.SetGlobalFloat ("_screenAspect", Screen.width / (float)Screen.height);
	}

	public void Update()
	{
		// Mirrors y about ground_y: a camera at y 5 with ground_y 1 is placed at 2*1-5 = -3.
		transform.position = new Vector3(_followCamera.transform.position.x,
		                                 -_followCamera.transform.position.y + 2*ground_y,
		                                 _followCamera.transform.position.z);
		Vector3 cameraForward = _followCamera.transform.localToWorldMatrix.MultiplyVector (Vector3.forward);
		// t puts position - t*forward on the plane. Looking down (forward.y < 0), t is negative
		// and that point is where the view ray meets the ground; the point is its own mirror
		// image, so it is used as it is.
		float t = (_followCamera.transform.position.y - ground_y) / cameraForward.y;
		Vector3 lookTarget = _followCamera.transform.position - t * cameraForward;
		// A level forward vector never meets the plane and t is infinite or NaN, so the camera
		// looks along the same forward from its mirrored position.
		if (cameraForward.y == 0f)
		{
			lookTarget = transform.position + cameraForward;
		}
		else if(t > 0)
		{
			// Looking away from the plane: take the point the same distance ahead along forward
			// and mirror it across the plane.
			lookTarget = _followCamera.transform.position + t * cameraForward;
			float distToPlane = lookTarget.y - ground_y;
			lookTarget.y -= 2 * distToPlane;
		}
		transform.LookAt(lookTarget);
		_thisCamera.fieldOfView = _followCamera.fieldOfView;
	}
	
	public void OnPreCull(){
		Camera cam = GetComponent<Camera>();
		cam.ResetWorldToCameraMatrix();
		cam.ResetProjectionMatrix();
		// Scaling y by -1 flips the image vertically; this reverses triangle winding, which is why
		// OnPreRender inverts culling to keep front faces visible.
		cam.projectionMatrix = cam.projectionMatrix * Matrix4x4.Scale(new Vector3(1,-1,1));
	}

	public void OnPreRender(){
		GL.invertCulling = true;
        //Sätt grafiska inställningar
		Shader.SetGlobalInt("_reflectionCam", 1);
		Shader.SetGlobalInt("_guiCam", 0);
	}
	
	public void OnPostRender(){
		GL.invertCulling = false;
	}
}
