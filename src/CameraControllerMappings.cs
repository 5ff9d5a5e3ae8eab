/*
 * Scene references CameraController reads at Start: view targets and midpoint object.
 */
using UnityEngine;

public class CameraControllerMappings : MonoBehaviour {

	public Transform highViewTarget;

	public Transform lowViewTarget;

	public Transform centerBetweenPlayers;

}
