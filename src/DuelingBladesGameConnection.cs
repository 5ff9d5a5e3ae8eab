/*
 * Unity component that connects the client to the game server and retries on the fixed-update
 * timer. StartGameConnection resolves the configured host, reads the port, makes a first attempt
 * and arms the retry loop. FixedUpdate then accumulates time and calls Connect again each time
 * DelayTryConnect is exceeded, until the injected connection reports connected or
 * ConnectionAttempts retries are spent. Connected and MetMaxAttempts let callers poll the outcome.
 */
using CalvoTra.DuelingBlades.Config;
using CalvoTra.DuelingBlades.Injection;
using CalvoTra.DuelingBlades.Shutdown;
using CalvoTra.UnityCommons.Network;
using System.Net;
using UnityEngine;

// ReSharper disable once CheckNamespace
public class DuelingBladesGameConnection : MonoBehaviour {
    public bool test = false;

    public float DelayTryConnect;
    public int ConnectionAttempts;
    private float currentWait;
    private int currentAttempt;
    private bool successConnection;
    private bool shouldStartConnection;

    private int serverPort;

    private IConnection connection = DuelingBladesInjector.IConnection;

    private static readonly byte[] defaultIpAddress = new byte[] {127, 0, 0, 1};

    void Start() {
    }

    public void StartGameConnection() {
        ServerShutdownState.IsInShutdown = false;
        IPAddress remoteIP = getRemoteIP();
        serverPort = GameConfig.GetIntParam("SERVER_PORT");
        connection.Connect(remoteIP,serverPort);
        shouldStartConnection = true;
    }

    private IPAddress getRemoteIP(){
        IPAddress remoteIP;
        IPHostEntry hostEntry = Dns.GetHostEntry(GameConfig.GetStringParam("SERVER_ADDRESS"));
        // If DNS returns an empty address list, defaultIpAddress is used and an error is logged;
        // otherwise the first resolved address is taken.
        if (hostEntry.AddressList.Length == 0){
            remoteIP = new IPAddress(defaultIpAddress);
            Debug.LogError("Invalid Server Address, defaulting to: " + remoteIP);
        } else {
            remoteIP = hostEntry.AddressList[0];
        }
        return remoteIP;
    }

    private void FixedUpdate() {
        // successConnection latches: once Connected has been seen true it stays true, so a later
        // drop does not restart retries.
        successConnection |= connection.Connected;
        if (shouldStartConnection && !successConnection && currentAttempt < ConnectionAttempts) {
            currentWait += Time.fixedDeltaTime;
            // The wait must exceed the delay strictly: with fixedDeltaTime 0.5 and DelayTryConnect
            // 1, the total reaches 1.0 after two steps and the retry fires on the third.
            if (currentWait > DelayTryConnect) {
                currentAttempt++;
                currentWait = 0;
                IPAddress remoteIP = getRemoteIP();
                connection.Connect(remoteIP, serverPort);
            }
        }
    }

    public bool Connected() {
        return connection.Connected;
    }

    public bool MetMaxAttempts() {
        // This is an equality test: with ConnectionAttempts 3 it turns true after the third retry,
        // because the first attempt in StartGameConnection is not counted.
        return currentAttempt == ConnectionAttempts;
    }
}
