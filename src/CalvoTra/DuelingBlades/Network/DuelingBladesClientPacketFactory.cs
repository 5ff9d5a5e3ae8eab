/*
 * Lists the client-to-server messages this client can build, pairing each template type with the
 * packet class that serializes it and the numeric packet id it is registered under. The
 * constructor only hands the protocol to the base factory; the table itself lives in the
 * registerClientPackets override. The packet classes shown here take a PacketId, a ByteBuffer, an
 * IProtocol and their template in their constructor, and a new entry should follow that shape. Ids
 * are not contiguous and the calls are not kept in id order, so look ids up by value rather than
 * by position.
 */
using CalvoTra.DuelingBlades.Admin.CM;
using CalvoTra.DuelingBlades.BattleLobby.CM;
using CalvoTra.DuelingBlades.BattleRoom.CM;
using CalvoTra.DuelingBlades.ClassTree.CM;
using CalvoTra.DuelingBlades.DevLogin.CM;
using CalvoTra.DuelingBlades.Friends.CM;
using CalvoTra.DuelingBlades.Diamonds.CM;
using CalvoTra.DuelingBlades.Chat.CM;
using CalvoTra.DuelingBlades.Facebook.CM;
using CalvoTra.DuelingBlades.Inn.CM;
using CalvoTra.DuelingBlades.Items.CM;
using CalvoTra.DuelingBlades.Mail.CM;
using CalvoTra.DuelingBlades.MainMenu.CM;
using CalvoTra.DuelingBlades.PlayerCreate.CM;
using CalvoTra.DuelingBlades.Purchase.GooglePlay.CM;
using CalvoTra.DuelingBlades.Purchase.ItunesConnect.CM;
using CalvoTra.DuelingBlades.Quest.CM;
using CalvoTra.DuelingBlades.Rank.CM;
using CalvoTra.DuelingBlades.GameCenter.CM;
using CalvoTra.DuelingBlades.SlotMachine.CM;
using CalvoTra.DuelingBlades.Skills.CM;
using CalvoTra.DuelingBlades.StartupPage.CM;
using CalvoTra.DuelingBlades.Missions.CM;
using CalvoTra.Duelingblades.Network.CM;
using CalvoTra.UnityCommons.Network;
using CalvoTra.UnityCommons.Network.Client;

// ReSharper disable once CheckNamespace
namespace CalvoTra.DuelingBlades.Network
{
    public class DuelingBladesClientPacketFactory : ClientPacketFactoryImpl {
        public DuelingBladesClientPacketFactory(IProtocol protocol) : base(protocol) {}

        protected override void registerClientPackets() {
            // In each call the template type comes first, the packet class second and the id as
            // the argument; numbering starts at 0.
            registerClientPacket<CM_FAKE_AUTH_TEMPLATE, CM_FAKE_AUTH>(new PacketId(0));
            registerClientPacket<CM_AUTH_ENCRYPTED_TEMPLATE, CM_AUTH_ENCRYPTED>(new PacketId(1));
            registerClientPacket<CM_REQUEST_CHARACTER_LIST_TEMPLATE, CM_REQUEST_CHARACTER_LIST>(new PacketId(2));
            registerClientPacket<CM_VALIDATE_NAME_TEMPLATE, CM_VALIDATE_NAME>(new PacketId(3));
            registerClientPacket<CM_CREATE_CHARACTER_TEMPLATE, CM_CREATE_CHARACTER>(new PacketId(4));
            registerClientPacket<CM_QUICK_BATTLE_TEMPLATE, CM_QUICK_BATTLE>(new PacketId(5));
            registerClientPacket<CM_JOIN_LOBBY_TEMPLATE, CM_JOIN_LOBBY>(new PacketId(6));
            registerClientPacket<CM_LOAD_CHARACTER_TEMPLATE, CM_LOAD_CHARACTER>(new PacketId(7));
            registerClientPacket<CM_REQUEST_ITEMS_TEMPLATE, CM_REQUEST_ITEMS>(new PacketId(8));
            registerClientPacket<CM_USE_ITEM_TEMPLATE, CM_USE_ITEM>(new PacketId(9));
            registerClientPacket<CM_SEND_CHAT_MESSAGE_TEMPLATE, CM_SEND_CHAT_MESSAGE>(new PacketId(10));
            registerClientPacket<CM_QUIT_LOBBY_TEMPLATE, CM_QUIT_LOBBY>(new PacketId(11));
            registerClientPacket<CM_KICK_ANOTHER_PLAYER_FROM_LOBBY_TEMPLATE, CM_KICK_ANOTHER_PLAYER_FROM_LOBBY>(new PacketId(12));
            registerClientPacket<CM_REQUEST_LOBBY_READY_TEMPLATE, CM_REQUEST_LOBBY_READY>(new PacketId(13));
            registerClientPacket<CM_REQUEST_START_BATTLE_TEMPLATE, CM_REQUEST_START_BATTLE>(new PacketId(14));
            registerClientPacket<CM_REGISTER_TURN_REQUESTS_TEMPLATE, CM_REGISTER_TURN_REQUESTS>(new PacketId(15));
            registerClientPacket<CM_REQUEST_SKILLS_TEMPLATE, CM_REQUEST_SKILLS>(new PacketId(16));
            registerClientPacket<CM_SELECT_BATTLE_FIELD_TEMPLATE, CM_SELECT_BATTLE_FIELD>(new PacketId(17));
            registerClientPacket<CM_ADMIN_COMMAND_TEMPLATE, CM_ADMIN_COMMAND>(new PacketId(18));
            // Id 20 is registered here before id 19, which is on the next line.
            registerClientPacket<CM_CLASS_PROGRESSION_INFO_TEMPLATE, CM_CLASS_PROGRESSION_INFO>(new PacketId(20));
            registerClientPacket<CM_PLAYER_READY_TEMPLATE, CM_PLAYER_READY>(new PacketId(19));
            registerClientPacket<CM_CLASS_PROGRESSION_BUY_TEMPLATE, CM_CLASS_PROGRESSION_BUY>(new PacketId(21));
            registerClientPacket<CM_SWITCH_CLASS_TEMPLATE, CM_SWITCH_CLASS>(new PacketId(22));
            registerClientPacket<CM_CLASH_SCORE_TEMPLATE, CM_CLASH_SCORE>(new PacketId(23));
            registerClientPacket<CM_BUY_SKILL_TEMPLATE, CM_BUY_SKILL>(new PacketId(24));
            // Id 25 is not registered; skill buying uses 24 and equipping 26.
            registerClientPacket<CM_EQUIP_SKILL_TEMPLATE, CM_EQUIP_SKILL>(new PacketId(26));
            registerClientPacket<CM_UNEQUIP_SKILL_TEMPLATE, CM_UNEQUIP_SKILL>(new PacketId(27));
            registerClientPacket<CM_REQUEST_CHALLENGER_TEMPLATE, CM_REQUEST_CHALLENGER>(new PacketId(28));
            registerClientPacket<CM_REQUEST_MISSIONS_TEMPLATE, CM_REQUEST_MISSIONS>(new PacketId(29));
            // Id 30 is not registered; item selling and buying use 31 and 32.
            registerClientPacket<CM_SELL_ITEM_TEMPLATE, CM_SELL_ITEM>(new PacketId(31));
            registerClientPacket<CM_BUY_ITEM_TEMPLATE, CM_BUY_ITEM>(new PacketId(32));
            registerClientPacket<CM_REQUEST_RANK_TEMPLATE, CM_REQUEST_RANK>(new PacketId(33));
            registerClientPacket<CM_REQUEST_LEADERBOARD_PAGE_TEMPLATE, CM_REQUEST_LEADERBOARD_PAGE>(new PacketId(34));
            registerClientPacket<CM_REQUEST_ALLY_DUEL_TEMPLATE, CM_REQUEST_ALLY_DUEL>(new PacketId(35));
            registerClientPacket<CM_DUEL_RESPONSE_TEMPLATE, CM_DUEL_RESPONSE>(new PacketId(36));
            registerClientPacket<CM_FRIENDS_INVITED_TEMPLATE, CM_FRIENDS_INVITED>(new PacketId(37));
            registerClientPacket<CM_FB_FEED_POSTED_TEMPLATE, CM_FB_FEED_POSTED>(new PacketId(38));
            registerClientPacket<CM_HANDLE_FEED_ID_TEMPLATE, CM_HANDLE_FEED_ID>(new PacketId(39));
            registerClientPacket<CM_REQUEST_MAIL_TEMPLATE, CM_REQUEST_MAIL> (new PacketId (40));
            registerClientPacket<CM_DELETE_MAIL_TEMPLATE, CM_DELETE_MAIL> (new PacketId (41));
            // Ids 42 to 47 are not registered; after mail deletion at 41 the next id is 48.
            registerClientPacket<CM_GIVE_AP_TEMPLATE, CM_GIVE_AP>(new PacketId(48));
            registerClientPacket<CM_KONGREGATE_PURCHASE_TEMPLATE, CM_KONGREGATE_PURCHASE>(new PacketId(49));
            registerClientPacket<CM_FRIENDSTER_PURCHASE_TEMPLATE, CM_FRIENDSTER_PURCHASE>(new PacketId(50));
            registerClientPacket<CM_VIEWED_NEW_MISSIONS_TEMPLATE, CM_VIEWED_NEW_MISSIONS>(new PacketId(51));
            registerClientPacket<CM_UPDATE_SETTINGS_TEMPLATE, CM_UPDATE_SETTINGS>(new PacketId(52));
            registerClientPacket<CM_CANCEL_QUICK_BATTLE_TEMPLATE, CM_CANCEL_QUICK_BATTLE>(new PacketId(53));
            // The pong message, whose packet writes no body of its own, takes id 54.
            registerClientPacket<CM_PONG_TEMPLATE, CM_PONG>(new PacketId(54));
            registerClientPacket<CM_REQUEST_LOBBY_STATS_TEMPLATE, CM_REQUEST_LOBBY_STATS>(new PacketId(55));
            registerClientPacket<CM_QUEST_STATUS_TEMPLATE, CM_QUEST_STATUS>(new PacketId(56));
            registerClientPacket<CM_QUEST_TAPPED_TEMPLATE, CM_QUEST_TAPPED>(new PacketId(57));
            // Ids 58 to 63 are not registered; quest tapping uses 57 and shuffling 64.
            registerClientPacket<CM_QUEST_SHUFFLE_TEMPLATE, CM_QUEST_SHUFFLE>(new PacketId(64));
            registerClientPacket<CM_QUEST_ENCOUNTER_WITH_DIAMONDS_TEMPLATE, CM_QUEST_ENCOUNTER_WITH_DIAMONDS>(new PacketId(65));
            registerClientPacket<CM_SLOT_MACHINE_SETTINGS_TEMPLATE, CM_SLOT_MACHINE_SETTINGS>(new PacketId(66));
            registerClientPacket<CM_SLOT_MACHINE_SPIN_TEMPLATE, CM_SLOT_MACHINE_SPIN>(new PacketId(67));
            registerClientPacket<CM_REQUEST_GAMECENTER_FRIENDS_TEMPLATE, CM_REQUEST_GAMECENTER_FRIENDS>(new PacketId(68));
            registerClientPacket<CM_ITUNES_VERIFY_TRANSACTION_TEMPLATE, CM_ITUNES_VERIFY_TRANSACTION>(new PacketId(69));
            registerClientPacket<CM_BUY_WITH_DIAMONDS_TEMPLATE, CM_BUY_WITH_DIAMONDS>(new PacketId(70));
            registerClientPacket<CM_GOOGLE_BILLING_VERIFY_TRANSACTION_TEMPLATE, CM_GOOGLE_BILLING_VERIFY_TRANSACTION>(new PacketId(71));
            // Id 72, the GUI state change message, is the highest id registered here.
            registerClientPacket<CM_GUI_STATE_CHANGED_TEMPLATE, CM_GUI_STATE_CHANGED>(new PacketId(72));
        }
    }
}
