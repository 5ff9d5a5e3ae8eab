/*
 * Lobby code calls these methods to raise the matching events. Subscribers run synchronously
 * inside the call, in the order they were added, so an exception thrown by one handler stops the
 * later ones and reaches the caller.
 */
using System;

namespace CalvoTra.DuelingBlades.BattleLobby
{
    /// <summary>
    /// A central event hub that lobby code broadcasts through; each method does nothing when there
    /// are no subscribers.
    /// </summary>
    public class BattleLobbyCallbacks
    {
        public delegate void BattleLobbyInfoEvent();

        /// <summary>
        /// Carries the scene to load and the name shown for the battlefield, which GoToBattleField
        /// passes through unchanged.
        /// </summary>
        public delegate void MoveBattleFieldEvent(string sceneName, string battleFieldDisplayName);

        public event BattleLobbyInfoEvent OnBattleLobbyInfoReceived;
        /// <summary>
        /// Message type, message and sender name, as the lobby chat packet carries them.
        /// </summary>
        public event Action<byte, string, string> OnBattleLobbyMessageEvent;
        public event Action<LobbyQuitReason> OnQuitBattleLobby;
        /// <summary>
        /// Raised with the battlefield id exactly as given to BroadcastBattleFieldSelected; nothing
        /// here checks that id against a room.
        /// </summary>
        public event Action<int> OnBattleFieldSelected;
        public event MoveBattleFieldEvent OnGoToBattleField;

        public void BattleLobbyRoomInfoReceived()
        {
            if (OnBattleLobbyInfoReceived != null)
            {
                OnBattleLobbyInfoReceived();
            }
        }

        public void BroadcastMessageToBattleLobbyMembers(byte msgType, string message, string senderName)
        {
            if (OnBattleLobbyMessageEvent != null)
            {
                OnBattleLobbyMessageEvent(msgType, message, senderName);
            }
        }

        /// <summary>
        /// The quit reason is passed on as given, and how each reason is handled is left to the
        /// subscribers.
        /// </summary>
        public void QuitBattleLobbyReceived(LobbyQuitReason quitReason)
        {
            if (OnQuitBattleLobby != null)
            {
                OnQuitBattleLobby(quitReason);
            }
        }

        public void BroadcastBattleFieldSelected(int battleFieldId)
        {
            if (OnBattleFieldSelected != null)
            {
                OnBattleFieldSelected(battleFieldId);
            }
        }

        /// <summary>
        /// Subscribers receive the scene name first, then the display name, in the order the
        /// delegate declares them.
        /// </summary>
        public void GoToBattleField(string sceneName, string battleFieldDisplayName)
        {
            if (OnGoToBattleField != null)
            {
                OnGoToBattleField(sceneName, battleFieldDisplayName);
            }
        }
    }
}
