/*
 * Each frame turns this object to face target, with upDirection as up.
 */
using UnityEngine;

public class TrackTarget : MonoBehaviour {

	public Transform target; 
	public Vector3 upDirection = Vector3.up;


	void Update() {
		if ( target != null ) {
			transform.LookAt( target, upDirection);			
		}
	}
}
