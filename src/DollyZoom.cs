using UnityEngine;

public class DollyZoom : MonoBehaviour {
	
	private Vector3 targetPosition;					// The position we want the camera to go to
	public float targetCoverage = 5f;				// The width of the screen the closest side of the character bounds should take up		
	public float distanceFromParent = 10f;			// A distance to push the camera initially back from the parent.
	public float damper = 4f;						// The amount of damping per frame to apply
	public bool dollyActive = true;					// Should we allow the camera to dolly?

	void Start() {
		if ( transform.parent == null ) {
			Debug.LogError("DollyZoom requires a parent object");
		}
	}
	
	
	void Update() {

		if ( dollyActive == true ) {

			// Distance at which targetCoverage spans the field of view, scaled by 1/tan(fov). For
			// example, coverage 5 at fov 45 gives 5.
			float aFov = targetCoverage / Mathf.Tan( camera.fov * Mathf.Deg2Rad ); 

			targetPosition = new Vector3(0f, 0f, distanceFromParent - aFov);

		} else {

			targetPosition = Vector3.zero;
		}
		
		// Clamps the step to 0.1s so a frame hitch cannot overshoot. With damper 4 at most 40% of
		// the gap closes per frame.
		float dt = Time.deltaTime > 0.1f ? 0.1f : Time.deltaTime;
		transform.localPosition = Vector3.Lerp(transform.localPosition, targetPosition, dt * damper);
	}
}
