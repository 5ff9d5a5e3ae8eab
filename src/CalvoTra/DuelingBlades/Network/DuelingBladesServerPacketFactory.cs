/*
 * Binds each server-to-client message class to a one-byte packet id, so that the shared factory
 * base can build the right packet object from an incoming id. The constructor only hands the
 * protocol to the base class, and the base calls the overridden registration hook to fill the
 * table. The packet handler reads an id from the buffer, wraps it in a PacketId and asks this
 * factory for the matching packet. Both sides therefore depend on the ids here matching the ids
 * the server sends.
 */
using System;
using CalvoTra.DuelingBlades.StartupPage.SM;
using CalvoTra.UnityCommons.Network;
using CalvoTra.UnityCommons.Network.Server;
using CalvoTra.DuelingBlades.Network.Server;
using CalvoTra.DuelingBlades.PlayerCreate.SM;
using CalvoTra.DuelingBlades.Account.SM;
using CalvoTra.Duelingblades.BattleLobby.SM;
using CalvoTra.Duelingblades.Chat.SM;
using CalvoTra.Duelingblades.Items.SM;
using CalvoTra.Duelingblades.BattleRoom.SM;
using CalvoTra.Duelingblades.Skills.SM;
using CalvoTra.Duelingblades.ClassTree.SM;
using CalvoTra.Duelingblades.Player.SM;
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
using CalvoTra.Duelingblades.Purchase.ItunesConnect.SM;
using CalvoTra.DuelingBlades.Diamonds.SM;
using CalvoTra.DuelingBlades.Admin.SM;
using CalvoTra.DuelingBlades.GameCenter.SM;

namespace CalvoTra.DuelingBlades.Network
{
    /// <summary>
    /// Only the id table is specific to this game; creating and looking up packets comes from
    /// ServerPacketFactoryImpl.
    /// </summary>
    public class DuelingBladesServerPacketFactory : ServerPacketFactoryImpl
    {
        /// <summary>
        /// Supplies the protocol to the base class; nothing else is set up here.
        /// </summary>
        public DuelingBladesServerPacketFactory(IProtocol protocol)
            : base(protocol)
        {
        }

        /// <summary>
        /// Called through the base class rather than directly. Each call pairs a packet type with
        /// its id, and an id that differs from the server's would decode the incoming bytes as the
        /// wrong class.
        /// </summary>
        protected override void registerServerPackets()
        {
            // Ids 1 to 41 run without gaps, from login and character selection through lobby,
            // battle, missions, social and mail messages.
            registerServerPacket<SM_INIT>(new PacketId(1));
            registerServerPacket<SM_AUTH_RESPONSE_ENCRYPTED>(new PacketId(2));
            registerServerPacket<SM_CHARACTER_LIST>(new PacketId(3));
            registerServerPacket<SM_VALIDATE_NAME_RESPONSE>(new PacketId(4));
            registerServerPacket<SM_CREATE_CHARACTER_RESPONSE>(new PacketId(5));
            registerServerPacket<SM_LOBBY_INFO>(new PacketId(6));
            registerServerPacket<SM_LOAD_CHARACTER_RESPONSE>(new PacketId(7));
            registerServerPacket<SM_ITEMS>(new PacketId(8));
            registerServerPacket<SM_ITEMS_UPDATE>(new PacketId(9));
            registerServerPacket<SM_CHAT_MESSAGE>(new PacketId(10));
            registerServerPacket<SM_QUIT_FROM_LOBBY>(new PacketId(11));
            registerServerPacket<SM_LOBBY_PLAYER_READY>(new PacketId(12));
            registerServerPacket<SM_GO_TO_BATTLE_FIELD>(new PacketId(13));
            registerServerPacket<SM_TURN_RESULTS>(new PacketId(14));
            registerServerPacket<SM_BATTLE_RESULTS>(new PacketId(15));
            registerServerPacket<SM_BATTLE_FIELD_EVENT>(new PacketId(16));
            registerServerPacket<SM_SKILL_LIST>(new PacketId(17));
            registerServerPacket<SM_PLAYER_LEFT_BATTLE_FIELD>(new PacketId(18));
            registerServerPacket<SM_SELECT_BATTLE_FIELD>(new PacketId(19));
            registerServerPacket<SM_SET_ACCESS_LEVEL>(new PacketId(20));
            registerServerPacket<SM_ADMIN_CONSOLE_MSG>(new PacketId(21));
            registerServerPacket<SM_BATTLE_FIELD_PLAYER_INFO>(new PacketId(22));
            registerServerPacket<SM_BATTLE_FIELD_NPC_INFO>(new PacketId(23));
            registerServerPacket<SM_CLASS_PROGRESSION_INFO>(new PacketId(24));
            registerServerPacket<SM_MISSION_LIST>(new PacketId(25));
            registerServerPacket<SM_EXECUTE_ACTIONS>(new PacketId(26));
            registerServerPacket<SM_START_CLASH>(new PacketId(27));
            registerServerPacket<SM_CLASH_RESULT>(new PacketId(28));
            registerServerPacket<SM_CHARACTER_UPDATE>(new PacketId(29));
            registerServerPacket<SM_UPDATE_MISSION>(new PacketId(30));
            registerServerPacket<SM_COMPLETE_MISSION>(new PacketId(31));
            registerServerPacket<SM_PLAYER_RANK_INFO>(new PacketId(32));
            registerServerPacket<SM_LEADERBOARD_INFO>(new PacketId(33));
            registerServerPacket<SM_FB_FRIENDS_ALLIES>(new PacketId(34));
            registerServerPacket<SM_FB_ALLY_STATUS_CHANGED>(new PacketId(35));
			registerServerPacket<SM_DUEL_REQUEST>(new PacketId(36));
			registerServerPacket<SM_DUEL_REQUEST_STATE>(new PacketId(37));
            registerServerPacket<SM_NOTIFICATION>(new PacketId(38));
            registerServerPacket<SM_MAIL>(new PacketId(39));
            registerServerPacket<SM_NEW_MAIL>(new PacketId(40));
            registerServerPacket<SM_FRIENDSTER_PURCHASE_INFO>(new PacketId(41));
            // The numbering jumps here: ids 42 to 48 have no registration, and 58 to 63 are
            // skipped before the next entry.
            registerServerPacket<SM_PING>(new PacketId(49));
            registerServerPacket<SM_SET_SHUTDOWN_STATE>(new PacketId(50));
            registerServerPacket<SM_LOBBY_STATS_NEW>(new PacketId(51));
            registerServerPacket<SM_QUEST_STATUS>(new PacketId(52));
            registerServerPacket<SM_SLOT_MACHINE_SETTINGS>(new PacketId(53));
            registerServerPacket<SM_SLOT_MACHINE_SPIN_RESULT>(new PacketId(54));
            registerServerPacket<SM_GAMECENTER_FRIENDS>(new PacketId(55));
            registerServerPacket<SM_ITUNES_KNOWN_TRANSACTIONS>(new PacketId(56));
            registerServerPacket<SM_BUY_WITH_DIAMONDS_RESULT>(new PacketId(57));
            registerServerPacket<SM_BLOCK_RECONNECTION>(new PacketId(64));
            // Byte.MaxValue - 2 is 253 and Byte.MaxValue - 1 is 254. The cast back to Byte is
            // needed because the subtraction yields an int. These two ids sit at the top of the
            // byte range, apart from the game messages that are numbered from 1.
            registerServerPacket<SM_PACKET_RESULT>(new PacketId((Byte)(Byte.MaxValue - 2)));
            registerServerPacket<SM_CONNECTION_STATE>(new PacketId((Byte)(Byte.MaxValue - 1)));

        }
    }
}
