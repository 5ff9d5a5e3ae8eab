/*
 * Decodes a server message with the player's world rank, weekly rank and last update time, each
 * read as a long in that order.
 */
using CalvoTra.DuelingBlades.Network;
using CalvoTra.DuelingBlades.Rank.PacketData;
using CalvoTra.UnityCommons.Network.Buffer;
using CalvoTra.UnityCommons.Network.Server;

namespace CalvoTra.Duelingblades.Rank.SM {
    public class SM_PLAYER_RANK_INFO : ServerPacketImpl {

        public long WorldRank;
        public long WeekRank;
        public long LastUpdateTime;

        public SM_PLAYER_RANK_INFO(CalvoTra.UnityCommons.Network.IConnection connection,
            IProtocol protocol, ByteBuffer readBuffer)
            : base(connection, protocol, readBuffer) {
        }

        public override void readPacket() {
            // The buffer is read in sequence, so these reads must stay in this exact order.
            WorldRank = readLong();
            WeekRank = readLong();
            LastUpdateTime = readLong();
        }
    }
}
