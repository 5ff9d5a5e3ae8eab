/*
 * Test behaviour that connects the injected connection to an Inspector-set address and port at
 * start, runs the queued server requests on every physics step, and disconnects when destroyed.
 */
using System.Net;
using CalvoTra.UnityCommons.Injection;
using CalvoTra.UnityCommons.Network;
using CalvoTra.UnityCommons.Network.Server;
using UnityEngine;

public class ConnectionTest : MonoBehaviour {

	public string ipAddress;
	public int port;

	[Inject]
	private IConnection connection;

	[Inject]
	private ServerRequestService serverRequestService;

	// Use this for initialization
	void Start () {
		Debug.Log("Attempting connect!");
		IPAddress ip;
		// TryParse accepts only a literal IP address, so a host name logs an error and no
		// connection is attempted.
		if (IPAddress.TryParse(ipAddress, out ip)) {
			connection.Connect(ip, port);
		} else {
			Debug.LogError("Invalid IP Address");
		}
	}

	void OnDestroy() {
		Debug.Log ("Closing socket");
		connection.Disconnect();
	}
	
	void FixedUpdate () {
		if (serverRequestService == null) {
			Debug.Log("WTF IS THIS?");
		} else {
			serverRequestService.executeRequests(null);
		}
	}
}
