/*
 * Each frame after ConfigController is ready, sets this camera's local position, rotation and
 * field of view from config values.
 */
using UnityEngine;

public class MainCameraPositioner : MonoBehaviour {
	
	private Camera  cam;
	    
	// Use this for initialization
	void Awake () {
		cam = GetComponent<Camera>();	
	}
	
	// Update is called once per frame
	void Update () {

		if (! ConfigController.Ready) {
			return;
		}

		float x = ConfigController.FindFloat("CamX*");
		float y = ConfigController.FindFloat("CamY*");
		float z = ConfigController.FindFloat("CamZ*");

		transform.localPosition = new Vector3(x, y, z);
		// Euler X (pitch) takes CamRotY and Euler Y takes CamRotX, and roll stays zero.
		transform.localEulerAngles = new Vector3(ConfigController.FindFloat("CamRotY*"), ConfigController.FindFloat("CamRotX*"), 0);

		cam.fieldOfView = ConfigController.FindFloat("CamFOV*");
	}
}
