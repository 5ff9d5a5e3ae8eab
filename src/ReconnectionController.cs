/*
 * Watches the server connection every frame, turns a dropped connection into timed reconnect
 * attempts, and shows blocking or fatal popups as failures pile up. The keeper coroutine compares
 * the local connected flag with the connection's live state to spot changes. A drop executes the
 * queued requests and hands off to OnDisconnected, which either reports that the account is in use
 * or starts the TryReconnect coroutine. Pausing the app disconnects on purpose, and resuming goes
 * through the same reconnect path.
 */
using UnityEngine;
using System.Collections;
using CalvoTra.DuelingBlades.Popup_Window;
using CalvoTra.DuelingBlades.Popup_Window.Options;
using CalvoTra.DuelingBlades.Injection;
using CalvoTra.DuelingBlades.Network;
using Network = CalvoTra.Duelingblades.Network;
using CalvoTra.UnityCommons.Network;
using CalvoTra.UnityCommons.Network.Server;
using CalvoTra.DuelingBlades.Network.Server;

public class ReconnectionController : MonoBehaviour 
{
    private IConnection connection = DuelingBladesInjector.IConnection;
    private PopupService popupService = DuelingBladesInjector.PopupService;
    private Network.IServerConnectionService serverConnectionService = DuelingBladesInjector.IServerConnectionService;
    private ServerRequestService serverRequestService = DuelingBladesInjector.ServerRequestService;

    /// <summary>
    /// initialized stays false until the first connection is seen, so pause events before then are
    /// ignored. connected holds this controller's last known state and is compared with the live
    /// state to detect changes.
    /// </summary>
    private bool initialized = false;
    private bool connected = false;
    private bool paused = false;
    private bool popupDisplayed = false;
	
    private enum ConnectionState
    {
        CONNECTED,
        DISCONNECTED,
        PAUSED
    }
    ConnectionState activeConnectionState;

    /// <summary>
    /// Counts reconnect attempts, about one per second. It is reset to 0 on each detected drop or
    /// pause, but not on success.
    /// </summary>
    private int failedReconnectAttempts;

    private readonly string POPUP_SOMEBODY_LOGGED_INTO_YOUR_ACCOUNT = "You have been disconnected from the server because somebody logged into this account with another device.";
    private readonly string POPUP_CANNOT_CONNECT_TO_SERVER = "Cannot connect to the server.Please, try later.";

    public UIButton pauseBtn;

    #region Unity methods

    void Start()
    {
        StartCoroutine(ReconnectionKeeperLoop());
        if (pauseBtn != null)
        {
            // The pause button simulates an app pause or resume by flipping the current paused
            // flag.
            UIEventListener.Add(pauseBtn.gameObject).onClick +=
            delegate(GameObject go)
            { 
                OnApplicationPause(!paused);
            };
        }
    }

    void OnApplicationPause(bool paused)
    {
        if (!initialized) return;     
        this.paused = paused;
        // An app that is paused probably won't receive any packets from the server
        if (paused && connected)
        {
            Debug.Log("Game paused. Disconnecting from server");
            this.connected = false;
            failedReconnectAttempts = 0;
            connection.Disconnect(false);
            activeConnectionState = ConnectionState.PAUSED;
        }
        else
        {
            Debug.Log("Game resumed, reconnecting");
            // Also reached when pausing while not connected; in that case TryReconnect ends after
            // its first delay because paused is true.
            OnDisconnected();
        }
    }

    #endregion

    #region Keeper methods

    private IEnumerator ReconnectionKeeperLoop()
    {
        while (true) 
        {            
            DetectDisconnection();
            // Closes the reconnecting message as soon as the link is back, separately from
            // TryReconnect.
            if (popupDisplayed && connection.Connected)
            {
                popupDisplayed = false;
                popupService.CloseDisplayedPopup();
            }
            yield return 0;
        }
    }

    private void DetectDisconnection()
    {
        if (!paused)
        {
            if (JustConnected()) 
            {
                initialized = true;
                connected = true;
                activeConnectionState = ConnectionState.CONNECTED;
            }
            
            if (JustDisconnected()) 
            {
                connected = false;
                failedReconnectAttempts = 0;
                // The connection is also disconnected on this side before the queued requests run
                // and reconnection starts.
                connection.Disconnect(false);
                Debug.Log("Detected disconnection step 1 running packets");
                serverRequestService.executeRequests(null);
                Debug.Log("Detected disconnection step 2, checking fro reconnection ");
                OnDisconnected();

                activeConnectionState = ConnectionState.DISCONNECTED;
            }
        }
    }

    private void OnDisconnected() 
    {
        if (serverConnectionService.AccountInUse)
        {
            popupService.ClearPopupQueue();
            popupService.CloseDisplayedPopup();
            popupService.DisplayError(POPUP_SOMEBODY_LOGGED_INTO_YOUR_ACCOUNT, new CloseGameButtonConfirmation());
        }
        else if (!serverConnectionService.ReconnectionBlocked)
            StartCoroutine(TryReconnect()); 
    }

    private IEnumerator TryReconnect() 
    {
        yield return new WaitForSeconds(0.1f);
        // Each pass counts as one failure before a connection attempt. With the 0.1 s delay and 1
        // s waits, the third failure and the blocking message come about 2.1 s after start, and
        // the sixtieth about 59.1 s after start. The loop keeps trying after the error popup.
        while (!connection.Connected && !paused && !serverConnectionService.ReconnectionBlocked) 
        {
            HandleConnectionResult(false);

            // Skips a new attempt while an earlier one is still in progress.
            if (!connection.Connecting)
                connection.ConnectToLastEndPoint();

            yield return new WaitForSeconds(1f);  
        }
        if (connection.Connected)
            HandleConnectionResult(true);
    }

    private void HandleConnectionResult(bool success) 
    {
        // A success before the third failure needs no popup handling, because no message was
        // shown.
        if (success && failedReconnectAttempts >= 3)
        {
            //succeded in reconnecting
            popupDisplayed = false;
            popupService.CloseDisplayedPopup();
        } 
        else if (!success)
        {
            failedReconnectAttempts++;
            if (failedReconnectAttempts == 3)
            {
                //after 3 seconds in reconnecting mode, show the alert
                popupService.ClearPopupQueue();
                popupService.CloseDisplayedPopup();
                popupDisplayed = true;
                popupService.DisplayBlockingMessage("You have been disconnected from the server. Reconnecting...");
            }
            // The blocking message is closed first so that the error replaces it; the error's
            // button quits the application.
            if (failedReconnectAttempts == 60) {
                // After one minute will display the cannot connect popup
                popupService.CloseDisplayedPopup();
                popupService.DisplayError(POPUP_CANNOT_CONNECT_TO_SERVER, new CloseGameButtonConfirmation());
            }
        }
    }

	#endregion

    #region connection state methods
    private bool JustDisconnected()
    {
        return (connected && !connection.Connected);
    }

    private bool JustConnected()
    {
        return (!connected && connection.Connected);
    }

    #endregion

    #region popup confirmation methods

    /// <summary>
    /// Close button that quits the application, used by both fatal popups.
    /// </summary>
    private class CloseGameButtonConfirmation : ButtonOption
    {
	    public CloseGameButtonConfirmation() : base(ButtonOptionType.CLOSE_POPUP){}
	    
	    public override void HandleEvent(){Application.Quit();}
	}

    #endregion
}
