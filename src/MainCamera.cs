/*
 * Applies targetFrameRate on start; before each render of this camera it sets global shader flags
 * that mark it as the non-reflection camera and as GUI or not.
 */
using UnityEngine;

[ExecuteInEditMode]
public class MainCamera : MonoBehaviour {
	public int targetFrameRate;
	public bool guiCam;
	
	
	public void Start () {
		Application.targetFrameRate = targetFrameRate;
	}

	public void Update () {
	}

	public void OnPreRender () {
		Shader.SetGlobalInt ("_reflectionCam", 0);
		Shader.SetGlobalInt ("_guiCam", guiCam ? 1 : 0 );
	}
}
