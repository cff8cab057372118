/*
 * Spins the object about the z axis at rotateSpeed degrees per second; for example, 90 at 0.02 s
 * per frame adds 1.8 degrees.
 */
using UnityEngine;

public class AutoRotate : MonoBehaviour {
	
	public float rotateSpeed = 0.0f;
	
	// Update is called once per frame
	void Update () {
		float currentRotate = transform.rotation.eulerAngles.z;
		currentRotate += rotateSpeed * Time.deltaTime;
		// Rebuilding the rotation from z alone discards any x or y rotation every frame.
		transform.rotation = Quaternion.AngleAxis(currentRotate, Vector3.forward);
	}
}
