using CalvoTra.DuelingBlades.Injection;
using CalvoTra.DuelingBlades.Popup_Window;
using CalvoTra.DuelingBlades.Popup_Window.Options;
using CalvoTra.UnityCommons.Network;
using CalvoTra.UnityCommons.Network.Server;
using CalvoTra.UnityCommons.Util.Loading;
using UnityEngine;
using System.Collections;
using CalvoTra.DuelingBlades.LoadLevelUtility;

/// <summary>
/// Retrieves new ServerRequests from the ServerRequestService and applies them.
/// </summary>
public class ServerRequestsExecutor : MonoBehaviour, ServerRequestService.PacketExecutionBlocker {

    ServerRequestService serverRequestService = DuelingBladesInjector.ServerRequestService;
    IConnection connection = DuelingBladesInjector.IConnection;
    PopupService popupService = DuelingBladesInjector.PopupService;
    ILoadLevelUtil loadLevelUtil = DuelingBladesInjector.ILoadLevelUtil;
    ILoadingTaskUtil loadingTaskUtil = DuelingBladesInjector.ILoadingTaskUtil;
    
    void Start() {
        // The loop starts in Start, so no request is executed before this component's first frame.
        StartCoroutine(ServerRequestExecutorLoop());
    }
    
    /// <summary>
    /// This method avoids executing server requests when a loading operation is
    /// in progress.
    /// </summary>
    /// <returns> a boolean indicating whether requests execution is blocked.
    /// </returns>
    public bool isExecutionBlocked() {
        // The service asks this before executing queued requests, so a level or scene load never
        // sees half-applied server state; requests wait in the queue until loading ends.
        return loadingTaskUtil.InProgress();
    }
    
    /// <summary>
    /// The loop that takes care of executing server requests Sent by the server.
    /// </summary>
    private IEnumerator ServerRequestExecutorLoop() {
        // Runs once per frame for the whole life of this object; stopping the coroutine or
        // disabling the object stops all server request execution.
        while (true) {
            serverRequestService.executeRequests(this);
            // Yielding 0 resumes on the next frame, so queued requests drain at most one
            // executeRequests call per frame.
            yield return 0;
        }
    }

    /// <summary>
    /// Popup button that returns the player to the startup page and destroys the given game
    /// container.
    /// </summary>
    private class GoToStartupScreen : ButtonOption {
        private readonly GameObject gameContainer;
        private readonly PopupService popupService = DuelingBladesInjector.PopupService;
        private ILoadLevelUtil loadLevelUtil;

        public GoToStartupScreen(GameObject gameContainer, ILoadLevelUtil loadLevelUtil)
            : base(ButtonOptionType.CLOSE_POPUP) {
            this.loadLevelUtil = loadLevelUtil;
            this.gameContainer = gameContainer;
        }

        public override void HandleEvent() {
            // this will clear up pretty much everything, but 
            // should only be called when we lose connection with
            // server or the server closes it.
            popupService.CloseDisplayedPopup();
            loadLevelUtil.LoadLevel(DuelingBladesLevel.StartUpPage);
            // destroy current game container, application *should* be 
            // restarted, if necessary.
            Destroy(gameContainer);
        }
    }
}
