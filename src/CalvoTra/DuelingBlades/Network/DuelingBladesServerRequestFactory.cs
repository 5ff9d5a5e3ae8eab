/*
 * Supplies the game's packet-to-handler bindings: the override below makes 53
 * registerServerRequest calls, each pairing one server packet type, given as the generic argument,
 * with a newly built handler object, and no packet type appears twice. registerServerRequest is
 * inherited from ServerRequestFactoryImpl, so where the bindings are stored and how they are
 * looked up is decided there; this subclass only supplies them.
 */
using CalvoTra.Duelingblades.BattleLobby.SM;
using CalvoTra.Duelingblades.BattleRoom.SM;
using CalvoTra.Duelingblades.Chat.SM;
using CalvoTra.DuelingBlades.Network.Server;
using CalvoTra.DuelingBlades.StartupPage.SM;
using CalvoTra.Duelingblades.Items.SM;
using CalvoTra.DuelingBlades.PlayerCreate.SM;
using CalvoTra.Duelingblades.Skills.SM;
using CalvoTra.DuelingBlades.Account.SM;
using CalvoTra.Duelingblades.Rank.SM;
using CalvoTra.Duelingblades.Friends.SM;
using CalvoTra.DuelingBlades.Missions.SM;
using CalvoTra.DuelingBlades.Notifications.SM;
using CalvoTra.Duelingblades.Mail.SM;
using CalvoTra.Duelingblades.SocialPlatforms.SM;
using CalvoTra.Duelingblades.Network.ServerPackets;
using CalvoTra.Duelingblades.Quest.SM;
using CalvoTra.DuelingBlades.Shutdown.SM;
using CalvoTra.DuelingBlades.SlotMachine.SM;
using CalvoTra.Duelingblades.SlotMachine.SM;
using CalvoTra.Duelingblades.Purchase.ItunesConnect.SM;
using CalvoTra.Duelingblades.Player.SM;
using CalvoTra.DuelingBlades.Diamonds.SM;
using CalvoTra.Duelingblades.ClassTree.SM;
using CalvoTra.DuelingBlades.Admin.SM;
using CalvoTra.DuelingBlades.GameCenter.SM;

namespace CalvoTra.DuelingBlades.Network
{
    /// <summary>
    /// Binds each server packet type to the request object that acts on it once it is taken from
    /// the queue.
    /// </summary>
    public class DuelingBladesServerRequestFactory : ServerRequestFactoryImpl
    {
        /// <summary>
        /// Adds nothing to the base constructor; every binding comes from the
        /// registerServerRequests override, not from construction code here.
        /// </summary>
        public DuelingBladesServerRequestFactory()
        {
        }

        /// <summary>
        /// A packet type registered in the packet factory but left out here is decoded with no
        /// handler from this list.
        /// </summary>
        protected override void registerServerRequests()
        {
            // Each handler object is built once, inside this method, and passed as an instance;
            // the generic argument alone decides which packet type it answers, so nothing in this
            // method catches a handler paired with the wrong packet type.
            registerServerRequest<SM_INIT>(new SM_INIT_REQUEST());
            registerServerRequest<SM_AUTH_RESPONSE_ENCRYPTED>(new SM_AUTH_RESPONSE_ENCRYPTED_REQUEST());
            registerServerRequest<SM_VALIDATE_NAME_RESPONSE>(new SM_VALIDATE_NAME_RESPONSE_REQUEST());
            registerServerRequest<SM_CREATE_CHARACTER_RESPONSE>(new SM_CREATE_CHARACTER_RESPONSE_REQUEST());
            registerServerRequest<SM_LOBBY_INFO>(new SM_LOBBY_INFO_REQUEST());
            registerServerRequest<SM_LOAD_CHARACTER_RESPONSE>(new SM_LOAD_CHARACTER_RESPONSE_REQUEST());
            registerServerRequest<SM_CHARACTER_LIST>(new SM_CHARACTER_LIST_REQUEST());
            registerServerRequest<SM_CHAT_MESSAGE>(new SM_CHAT_MESSAGE_REQUEST());
            registerServerRequest<SM_QUIT_FROM_LOBBY>(new SM_QUIT_FROM_LOBBY_REQUEST());
            registerServerRequest<SM_LOBBY_PLAYER_READY>(new SM_LOBBY_PLAYER_READY_REQUEST());
            registerServerRequest<SM_GO_TO_BATTLE_FIELD>(new SM_GO_TO_BATTLE_FIELD_REQUEST());
            registerServerRequest<SM_TURN_RESULTS>(new SM_TURN_RESULTS_REQUEST());
            registerServerRequest<SM_BATTLE_RESULTS>(new SM_BATTLE_RESULTS_REQUEST());
            registerServerRequest<SM_BATTLE_FIELD_EVENT>(new SM_BATTLE_FIELD_EVENT_REQUEST());
            registerServerRequest<SM_PLAYER_LEFT_BATTLE_FIELD>(new SM_PLAYER_LEFT_BATTLE_FIELD_REQUEST());
            registerServerRequest<SM_SELECT_BATTLE_FIELD>(new SM_SELECT_BATTLE_FIELD_REQUEST());
            registerServerRequest<SM_SET_ACCESS_LEVEL>(new SM_SET_ACCESS_LEVEL_REQUEST());
            registerServerRequest<SM_ADMIN_CONSOLE_MSG>(new SM_ADMIN_CONSOLE_MSG_REQUEST());
            // The connection state packet has a handler here even though it is registered last in
            // the packet factory, so the order of registration does not need to match.
            registerServerRequest<SM_CONNECTION_STATE>(new SM_CONNECTION_STATE_REQUEST());
            registerServerRequest<SM_BATTLE_FIELD_PLAYER_INFO>(new SM_BATTLE_FIELD_PLAYER_INFO_REQUEST());
            registerServerRequest<SM_BATTLE_FIELD_NPC_INFO>(new SM_BATTLE_FIELD_NPC_INFO_REQUEST());
            registerServerRequest<SM_EXECUTE_ACTIONS>(new SM_EXECUTE_ACTIONS_REQUEST());
            registerServerRequest<SM_START_CLASH>(new SM_START_CLASH_REQUEST());
            registerServerRequest<SM_CLASH_RESULT>(new SM_CLASH_RESULT_REQUEST());
            registerServerRequest<SM_CLASS_PROGRESSION_INFO>(new SM_CLASS_PROGRESSION_INFO_REQUEST());
            registerServerRequest<SM_CHARACTER_UPDATE>(new SM_CHARACTER_UPDATE_REQUEST());
            registerServerRequest<SM_SKILL_LIST>(new SM_SKILL_LIST_REQUEST());
            registerServerRequest<SM_MISSION_LIST>(new SM_MISSION_LIST_REQUEST());
            registerServerRequest<SM_UPDATE_MISSION>(new SM_UPDATE_MISSION_REQUEST());
            registerServerRequest<SM_COMPLETE_MISSION>(new SM_COMPLETE_MISSION_REQUEST());
            registerServerRequest<SM_ITEMS>(new SM_ITEMS_REQUEST());
            registerServerRequest<SM_ITEMS_UPDATE>(new SM_ITEMS_UPDATE_REQUEST());
            registerServerRequest<SM_LEADERBOARD_INFO>(new SM_LEADERBOARD_INFO_REQUEST());
            registerServerRequest<SM_PLAYER_RANK_INFO>(new SM_PLAYER_RANK_INFO_REQUEST());
            registerServerRequest<SM_FB_FRIENDS_ALLIES>(new SM_FB_FRIENDS_ALLIES_REQUEST());
            registerServerRequest<SM_FB_ALLY_STATUS_CHANGED>(new SM_FB_ALLY_STATUS_CHANGED_REQUEST());
            // The handler name ends in REQUEST_REQUEST because it is the packet name
            // SM_DUEL_REQUEST plus the usual _REQUEST suffix; SM_DUEL_REQUEST_STATE on the next
            // line follows the same rule.
            registerServerRequest<SM_DUEL_REQUEST>(new SM_DUEL_REQUEST_REQUEST());
            registerServerRequest<SM_DUEL_REQUEST_STATE>(new SM_DUEL_REQUEST_STATE_REQUEST());
            registerServerRequest<SM_NOTIFICATION>(new SM_NOTIFICATION_REQUEST());
            registerServerRequest<SM_MAIL>(new SM_MAIL_REQUEST());
            registerServerRequest<SM_NEW_MAIL>(new SM_NEW_MAIL_REQUEST());
            registerServerRequest<SM_FRIENDSTER_PURCHASE_INFO>(new SM_FRIENDSTER_PURCHASE_INFO_REQUEST());
            registerServerRequest<SM_PACKET_RESULT>(new SM_PACKET_RESULT_REQUEST());
            registerServerRequest<SM_PING>(new SM_PING_REQUEST());
            registerServerRequest<SM_SET_SHUTDOWN_STATE>(new SM_SET_SHUTDOWN_STATE_REQUEST());
            // SM_LOBBY_STATS_NEW is bound to SM_LOBBY_STATS_REQUEST, whose name differs from the
            // usual packet name plus _REQUEST pattern.
            registerServerRequest<SM_LOBBY_STATS_NEW>(new SM_LOBBY_STATS_REQUEST());
            registerServerRequest<SM_QUEST_STATUS>(new SM_QUEST_STATUS_REQUEST());
            registerServerRequest<SM_SLOT_MACHINE_SETTINGS>(new SM_SLOT_MACHINE_SETTINGS_REQUEST());
            registerServerRequest<SM_SLOT_MACHINE_SPIN_RESULT>(new SM_SLOT_MACHINE_SPIN_RESULT_REQUEST());
            registerServerRequest<SM_GAMECENTER_FRIENDS>(new SM_GAMECENTER_FRIENDS_REQUEST());
            registerServerRequest<SM_BUY_WITH_DIAMONDS_RESULT>(new SM_BUY_WITH_DIAMONDS_RESULT_REQUEST());
            registerServerRequest<SM_ITUNES_KNOWN_TRANSACTIONS>(new SM_ITUNES_KNOWN_TRANSACTIONS_REQUEST());
            // Bound like every other type here; ReconnectionController runs the queued requests
            // first and only then checks ReconnectionBlocked before retrying, so a packet of this
            // type that is already queued has been handled by the time of that check.
            registerServerRequest<SM_BLOCK_RECONNECTION>(new SM_BLOCK_RECONNECTION_REQUEST());
        }
    }
}
