using UnityEngine;
using Vuforia;

// This class is for Setting Auto-Focusing Mode
public class CameraMode : MonoBehaviour
{
		// Use this for initialization
		void Start ()
		{
				CameraDevice.Instance.SetFocusMode (CameraDevice.FocusMode.FOCUS_MODE_CONTINUOUSAUTO);

		}
	
		// Update is called once per frame
		void Update ()
		{
				// Sets continuous auto-focus again each time the first touch begins.
				if (Input.touchCount > 0) {
						if (Input.GetTouch (0).phase == TouchPhase.Began) {
								CameraDevice.Instance.SetFocusMode (CameraDevice.FocusMode.FOCUS_MODE_CONTINUOUSAUTO);
						}
				}
		}
	
}
