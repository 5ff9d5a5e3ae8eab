/*
 * Decodes a server message carrying a leaderboard: its header data, a counted list of top-rank
 * entries and a trailing timestamp, read in that fixed order from the buffer.
 */
using CalvoTra.DuelingBlades.Network;
using CalvoTra.DuelingBlades.Rank.PacketData;
using CalvoTra.UnityCommons.Network.Buffer;
using CalvoTra.UnityCommons.Network.Server;

namespace CalvoTra.Duelingblades.Rank.SM {
    public class SM_LEADERBOARD_INFO : ServerPacketImpl {

        public LeaderboardInfo LeaderboardInfo;
        public TopRankInfo[] TopRankInfos;
        public long LastUpdatedTime;

        public SM_LEADERBOARD_INFO(CalvoTra.UnityCommons.Network.IConnection connection,
            IProtocol protocol, ByteBuffer readBuffer)
            : base(connection, protocol, readBuffer) {
        }

        public override void readPacket() {
            LeaderboardInfo = readPacketData<LeaderboardInfo>();
            // The entry count comes before the entries, so it must be read before the array is
            // sized; a count of zero leaves an empty array and no entries are read.
            int leaderboardSize = readShort();
            TopRankInfos = new TopRankInfo[leaderboardSize];
            for (int i=0; i < leaderboardSize; i++) {
                TopRankInfos[i] = readPacketData<TopRankInfo>();
            }
            LastUpdatedTime = readLong();
        }
    }
}
