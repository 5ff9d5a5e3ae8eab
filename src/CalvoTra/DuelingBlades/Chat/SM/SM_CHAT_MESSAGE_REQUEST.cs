/*
 * Routes an incoming chat message by its ChatType: lobby messages go to the lobby callbacks with
 * message type, text and sender, and battle-field messages go to the battle room callbacks with
 * sender and text. Any other chat type matches no case and is dropped.
 */
using CalvoTra.DuelingBlades.BattleLobby;
using CalvoTra.DuelingBlades.BattleRoom;
using CalvoTra.DuelingBlades.Injection;
using CalvoTra.UnityCommons.Network.Server;
using CalvoTra.Duelingblades.Chat.SM;

namespace CalvoTra.Duelingblades.Chat.SM {
    public class SM_CHAT_MESSAGE_REQUEST : ServerRequestImpl<SM_CHAT_MESSAGE> {

        /// <summary>
        /// Both callback objects are read from the injector when this handler is constructed, so
        /// later changes there do not reach it.
        /// </summary>
        private readonly BattleLobbyCallbacks battleLobbyCallbacks = DuelingBladesInjector.BattleLobbyCallbacks;
        private readonly BattleRoomCallbacks battleFieldCallbacks  = DuelingBladesInjector.BattleRoomCallbacks;

        protected override void run(SM_CHAT_MESSAGE serverPacket) {
            switch (serverPacket.ChatType) {
                case ChatType.LOBBY:
                    battleLobbyCallbacks.BroadcastMessageToBattleLobbyMembers(serverPacket.MsgType, serverPacket.Message, serverPacket.SenderName);
                    break;
                case ChatType.BATTLE_FIELD:
                    battleFieldCallbacks.BroadcastChatMessage(serverPacket.SenderName, serverPacket.Message);
                    break;
            }
        }
    }
}
