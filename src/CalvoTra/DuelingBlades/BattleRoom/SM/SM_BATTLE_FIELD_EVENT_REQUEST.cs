/*
 * Handles a server battlefield event by updating the pause state and the popup, then always
 * forwarding the event through BattleRoomCallbacks.
 */
using CalvoTra.DuelingBlades.BattleRoom;
using CalvoTra.DuelingBlades.Injection;
using CalvoTra.DuelingBlades.Popup_Window;
using CalvoTra.UnityCommons.Network.Server;
using UnityEngine;


namespace CalvoTra.Duelingblades.BattleRoom.SM {
    public class SM_BATTLE_FIELD_EVENT_REQUEST : ServerRequestImpl<SM_BATTLE_FIELD_EVENT> {

        /// <summary>
        /// These dependencies are taken from DuelingBladesInjector when the handler is constructed.
        /// </summary>
        BattleRoomCallbacks battleFieldCallbacks = DuelingBladesInjector.BattleRoomCallbacks;
        BattleField battleField = DuelingBladesInjector.BattleField;
        PopupService popupService = DuelingBladesInjector.PopupService;

    	protected override void run(SM_BATTLE_FIELD_EVENT serverPacket) {
            if (serverPacket.BattleFieldEvent == BattleFieldEvent.PAUSE_BATTLE) {
                battleField.BattlePaused = true;
                // Time.time records when the pause began.
                battleField.PauseTime = Time.time;
                popupService.DisplayBlockingMessage("Game is paused. Waiting for your opponent to come back");
            } else if(battleField.BattlePaused) {
                battleField.BattlePaused = false;
                popupService.CloseDisplayedPopup();
            }
            battleFieldCallbacks.BroadcastBattleFieldEvent(serverPacket.BattleFieldEvent);
      }
    }
}
