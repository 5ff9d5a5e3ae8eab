/*
 * After other updates each frame, eases this transform toward target's position and its rotation
 * plus rotationOffsetEuler; deltaTime is capped at 0.1, so with damper 5 one frame covers at most
 * half the gap.
 */
using UnityEngine;

public class SmoothMove : MonoBehaviour {


	public Transform target; 
	public Vector3 rotationOffsetEuler;
	public float damper = 5f;


	
	void LateUpdate() {
		if ( target != null ) {
			
			float dt = Time.deltaTime > 0.1f ? 0.1f : Time.deltaTime;
			transform.position = Vector3.Lerp(transform.position, target.position, dt * damper);
			transform.rotation = Quaternion.Lerp(transform.rotation, target.rotation * Quaternion.Euler(rotationOffsetEuler), dt * damper);
		}
	}
}
