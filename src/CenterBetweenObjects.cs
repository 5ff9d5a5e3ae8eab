/*
 * Each frame moves this object to the midpoint of objectA and objectB once both are set.
 */
using UnityEngine;

public class CenterBetweenObjects : MonoBehaviour {
	
	public Transform objectA;
	public Transform objectB;
	
	void Update() {
		if ( objectA != null && objectB != null ) {
			transform.position = ( objectA.position + objectB.position ) / 2;
		}		
	}
}
