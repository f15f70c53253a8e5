using UnityEngine;

public class ScrollManager : MonoBehaviour
{
	// speed van scrollen
	public const float speed = 0.05f;

	//Wordt gebruikt om de speeldelta te weten
	public static float scrollAmount;

	public Camera mainCamera;
	public float speedFactor;


	// return start value
	void Start ()
	{		
		scrollAmount = 0;
	}

	void Update ()
	{
		// scrollen van de camera
		Vector3 fwd = mainCamera.transform.forward;

		// In camera-local space the camera's own forward lies along z, so each step moves along
		// world z.
		fwd = mainCamera.transform.InverseTransformVector (fwd);
		fwd.y = 0;
		fwd.Normalize ();
		fwd *= speed * speedFactor;

		// The ramp runs after the step: about 100 frames from 0 reach the full 0.05 per frame.
		speedFactor = speedFactor + 0.01f;
		if (speedFactor > 1f)
			speedFactor = 1f;

		mainCamera.transform.position += fwd;
		// Total forward distance; force field colours, turret fire rate and tile recycling all
		// read it.
		scrollAmount += fwd.z;
	}
}
