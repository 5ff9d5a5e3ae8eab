/*
 * NGUI version of the mobile login screen. Start hooks the Facebook, Game Center and Android
 * buttons through UIEventListener to the base login helpers. Two labels show the version and
 * status text, and ShowLoginOptions shows or hides the bottom button panel.
 */
using UnityEngine;
using System;

public class MobileGameStarterNGUI : MobileGameStarterGUI
{
    private const string PLAY_TEXT = "Play";
    private const string LOGIN_TEXT = "Log In";

    /// <summary>
    /// PlayButtonInfo is marked Serializable so its button references can be assigned in the
    /// Inspector.
    /// </summary>
    public PlayButtonInfo PlayButtons;

    public UILabel VersionText;
    public UILabel MessageText;

    [Serializable]
    public class PlayButtonInfo
    {
        public GameObject FacebookButton;
        public GameObject GameCenterButton;
        public GameObject AndroidPlayButton;
        public GameObject BottomPanel;
    }

    public MobileGameStarterNGUI()
    {
    }

    public override void Init()
    {
    }
    // Use this for initialization
    void Start()
    {
        // Subscribes to clicks, so all three button references must be assigned before Start runs.
        UIEventListener.Get(PlayButtons.FacebookButton).onClick += OnPlayFacebook;
        UIEventListener.Get(PlayButtons.GameCenterButton).onClick += OnPlayGameCenter;
        UIEventListener.Get(PlayButtons.AndroidPlayButton).onClick += OnPlayAndroid;
    }

    // Update is called once per frame
    void Update()
    {

    }

    public override void SetVersion(string versionMessage)
    {
        Debug.Log("Set verison: " + versionMessage);
        VersionText.text = versionMessage;
    }

    public override void SetStatusMessage(string statusMessage)
    {
        Debug.Log("Update Mesage Set to: " + statusMessage);
        MessageText.text = statusMessage;
    }

    public override void ShowLoginOptions(bool show)
    {
        // Toggles the whole panel with its children. The Game Center button is hidden again right
        // after showing, so it stays hidden even when the panel is shown.
        PlayButtons.BottomPanel.gameObject.SetActiveRecursively(show);
        if (show)
        {
            PlayButtons.GameCenterButton.SetActiveRecursively(false);
        }
    }

    /// <summary>
    /// The clicked object is ignored, and each handler only raises the base login event.
    /// </summary>
    private void OnPlayFacebook(GameObject gameObject)
    {
        LoginWithFacebook();
    }

    private void OnPlayGameCenter(GameObject gameObject)
    {
        LoginWithGameCenter();
    }

    private void OnPlayAndroid(GameObject go)
    {
        LoginWithAndroidDevice();
    }
}
