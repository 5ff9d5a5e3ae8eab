/*
 * Plays a challenger's dialog groups in order as a chain of popups with speaker closeups. Start
 * stores both PlayerControls and the finish callback, then plays the group at currentGroup as a
 * DialogEvent. That event shows the speaker's closeup and one popup per line, and after its last
 * line it calls onFinishedDialogEvent, which advances to the next group. After the last group the
 * session calls onFinishedDialogSession.
 */
using CalvoTra.DuelingBlades.Popup_Window;
using CalvoTra.DuelingBlades.Popup_Window.Options;
using UnityEngine;

namespace CalvoTra.DuelingBlades.Challengers {

    public class DialogSession {

        public static readonly DialogSession NULL_SESSION = new DialogSession(null, null);

        /// <summary>
        /// Only ever increases, so Start on a finished session goes straight to the finish
        /// callback.
        /// </summary>
        private int currentGroup = 0;

        private readonly ChallengerDialogGroup[] dialogGroups;
        private readonly PopupService popupService;

        private PlayerControl playerControl;
        private PlayerControl npcControl;

        private OnFinishedDialogSession onFinishedDialogSession;

        /// <summary>
        /// The event for the current group; ForceStop hides that group's closeup through it.
        /// </summary>
        private DialogEvent dialogEvent;

        private bool isForcedStopped = false;

        public DialogSession(ChallengerDialogGroup[] dialogGroups, PopupService popupService) {           
            this.dialogGroups = dialogGroups;
            this.popupService = popupService;
        }

        /// <summary>
        /// With an empty group array the finish callback fires at once, inside this call.
        /// </summary>
        public void Start(PlayerControl playerControl, PlayerControl npcControl, OnFinishedDialogSession onFinishedDialogSession) {
            this.playerControl = playerControl;
            this.npcControl = npcControl;
            this.onFinishedDialogSession = onFinishedDialogSession;
            doDialogEvent();
        }

        /// <summary>
        /// Must follow Start, because dialogEvent is only created in doDialogEvent.
        /// </summary>
        public void ForceStop() {
            isForcedStopped = true;
            dialogEvent.HideActiveCamera();
            popupService.CloseDisplayedPopup();
        }

        private void doDialogEvent() {
            if (currentGroup < dialogGroups.Length) {
                var dialogGroup = dialogGroups[currentGroup];
                // Self groups use the player's control and left closeup; the rest use the NPC's
                // control and right closeup.
                var targetPlayerControl = dialogGroup.Self ? playerControl : npcControl;
                dialogEvent = new DialogEvent(this, dialogGroup.Dialog.ToArray(), dialogGroup.Self, targetPlayerControl, popupService);
                dialogEvent.Start();
            } else {
                onFinishedDialogSession();
            }
        }

        /// <summary>
        /// Called by the group's DialogEvent after its last line; doDialogEvent then starts the
        /// next group or ends the session.
        /// </summary>
        private void onFinishedDialogEvent() {
            currentGroup++;
            doDialogEvent();
        }

        /// <summary>
        /// Plays one group and serves as the popup's NEXT_DIALOG button option, so each press comes
        /// back to HandleEvent.
        /// </summary>
        private class DialogEvent :ButtonOption {

            private int currentDialog = 0;

            private readonly DialogSession dialogSession;

            private readonly string[] dialogs;
            private readonly bool self;
            private readonly PlayerControl playerControl;
            private readonly PopupService popupService;
            public DialogEvent(DialogSession dialogSession, string[] dialogs, bool self, PlayerControl playerControl, PopupService popupService) : base(ButtonOptionType.NEXT_DIALOG) {
                this.dialogSession = dialogSession;
                this.dialogs = dialogs;
                this.self = self;
                Debug.Log("Player control null? : " + playerControl);
                this.playerControl = playerControl;
                this.popupService = popupService;
            }

            public void Start() {
                if (self) {
                    Debug.Log("Calling show left closeup");
                    playerControl.ShowLeftDialogCloseup();
                } else {
                    playerControl.ShowRightDialogCloseup();
                }

                showDialog();
            }

            private void showDialog() {
                // Passes this event as the button option, so the next press reaches HandleEvent.
                popupService.DisplayChallengerDialog(dialogs[currentDialog], this);
            }

            public override void HandleEvent() {
                popupService.CloseDisplayedPopup();
                // A repeated press past the end falls through to the last branch. The
                // session advances before this group's closeup hides.
                if (++currentDialog == dialogs.Length) {
                    dialogSession.onFinishedDialogEvent();   
                    HideActiveCamera();                 
                } else if (currentDialog < dialogs.Length) {
                    showDialog();
                } else {
                    // Reached by a repeated press after the last line.
                    Debug.LogWarning("Current dialog is greater than dialogs count?! Doube click bug?!");
                }              
             }

            /// <summary>
            /// Picks the side from self again, so it hides the same closeup that Start showed.
            /// </summary>
            public void HideActiveCamera() {
                if (self) {
                    Debug.Log("Calling hide left");
                    playerControl.HideLeftDialogCloseup();    
                } else {
                    Debug.Log("Calling hide Right");
                    playerControl.HideRightDialogCloseup();     
                }                
            }
        }

    }

}
