/*
 * Draws the class tree in Unity's immediate-mode GUI on each OnGUI pass. It shows Save & Exit and
 * Undo Changes buttons, a disabled Reset placeholder, a class points label, and image-and-text
 * info panels. Saving goes through the shared class tree manager. When SaveClassTree returns
 * false, the main menu tutorial is notified and the main menu loads at once. Otherwise the screen
 * stays open until SaveClassTreeResult receives a reply.
 */
using System;
using CalvoTra.DuelingBlades.Injection;
using CalvoTra.DuelingBlades.LoadLevelUtility;
using CalvoTra.DuelingBlades.ClassTree;
using UnityEngine;
using CalvoTra.Duelingblades.Network;
using CalvoTra.DuelingBlades.Network.ResponseService;
using CalvoTra.DuelingBlades.Player;
using CalvoTra.DuelingBlades.Popup_Window;
using CalvoTra.UnityCommons.Util.Loading;

[ExecuteInEditMode]
public class ClassTreeUnityGUI : MonoBehaviour {
	
    [Serializable]
    public class InfoText
    {
        /// <summary>
        /// Rectangle for the label. The image is drawn 50 by 50 at the same top-left corner.
        /// </summary>
        public Rect Position;
        public Texture2D Image;
        public string Text;
    }
	
    private readonly ClassTreeManager classTreeManager = DuelingBladesInjector.ClassTreeManager;
    private readonly ILoadLevelUtil loadLevelUtil = DuelingBladesInjector.ILoadLevelUtil;
    private readonly PopupService popupService = DuelingBladesInjector.PopupService;
    private readonly IServerConnectionService serverConnectionService = DuelingBladesInjector.IServerConnectionService;

    private const string ERROR_SAVING_CLASS_TREE = "Server Error: Problem saving upgrades.  Please try again.";

    public GUISkin guiSkin;
    public float ButtonWidth = 100.0f;
    public float ButtonHeight = 50.0f;

    public InfoText[] InfoTexts;

    public float ClassPointsX;
    public float ClassPointsY;
    public float ClassPointsWidth;
    public float ClassPointsHeight;

    public float SaveButtonX;
    public float SaveButtonY;
    public Boolean SaveButtonEnabled = true;
    public float UndoButtonX;
    public float UndoButtonY;
    public Boolean UndoChangesEnabled = true;
    public Vector2 ResetCpButtonPos;

    private void OnGUI()
    {
        GUI.skin = guiSkin;
        DrawButtons();
        DrawClassPointsDisplay();
        DrawInfoTexts();
    }

    private void DrawInfoTexts()
    {
        foreach (InfoText it in InfoTexts)
        {
            GUI.DrawTexture(new Rect(it.Position.x, it.Position.y, 50, 50), it.Image);
            GUI.Label(it.Position, it.Text, guiSkin.GetStyle("stat-info"));
        }
    }

    private void DrawClassPointsDisplay()
    {
        int classPoints;
        // Shows 5 when no manager was injected.
        if (classTreeManager != null) { classPoints = classTreeManager.DisplayedClassPoints; } else { classPoints = 5; }
        GUI.Label(new Rect(ClassPointsX, ClassPointsY, ClassPointsWidth, ClassPointsHeight), "Class Points " + classPoints);
    }

    private void DrawButtons()
    {
        // GUI.Button is evaluated first, so the button is still drawn when SaveButtonEnabled is
        // false. The flag only blocks the click action.
        if (GUI.Button(new Rect(SaveButtonX, SaveButtonY, ButtonWidth, ButtonHeight), "Save & Exit") && SaveButtonEnabled == true)
        {
            if (!classTreeManager.SaveClassTree())
            {
                MainMenuTutorial.NotifyClickAction(CalvoTra.DuelingBlades.Tutorial.MainMenu.MenuClickAction.EXIT_CLASS_TREE);
				loadLevelUtil.LoadLevel(DuelingBladesLevel.MainMenu);
            }
        }

        // As with Save, the flag gates only the revert, not the drawing.
        if (GUI.Button(new Rect(UndoButtonX, UndoButtonY, ButtonWidth, ButtonHeight), "Undo Changes") && UndoChangesEnabled == true)
        {
            classTreeManager.RevertChanges();
        }

        // Drawn with the disabled-button style, and its click result is discarded, so clicking
        // does nothing.
        GUI.Button(new Rect(ResetCpButtonPos.x, ResetCpButtonPos.y, ButtonWidth, ButtonHeight), "Reset (Coming Soon)", "disabled-button");
    }

    /// <summary>
    /// Server reply to a save: on SUCCESS the player is updated before the scene changes; any other
    /// result keeps the screen open and shows an error.
    /// </summary>
    public void SaveClassTreeResult(ResponseResult response)
    {
        if (response == ResponseResult.SUCCESS)
        {
            classTreeManager.UpdatePlayer();
            loadLevelUtil.LoadLevel(DuelingBladesLevel.MainMenu);
            return;
        }
        popupService.DisplayError(ERROR_SAVING_CLASS_TREE);
    }
}
