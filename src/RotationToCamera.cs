using UnityEngine;

public class RotationToCamera : MonoBehaviour {

    // Use this for initialization
	public Transform target;
	void Start () {
		target=Camera.main.transform;
	}
	
	// Update is called once per frame
	void Update () {	
		// Turns the forward (+Z) axis toward the camera every frame. The target comes from
		// Camera.main in Start.
		transform.LookAt (target);
	}
}
