/*
 * Client packet that asks for one leaderboard page. Its template holds a LeaderboardInfo, and
 * writeMe delegates to that object's own serialization.
 */
using CalvoTra.DuelingBlades.Network;
using CalvoTra.UnityCommons.Network;
using CalvoTra.UnityCommons.Network.Buffer;
using CalvoTra.UnityCommons.Network.Client;
using CalvoTra.DuelingBlades.Rank.PacketData;

namespace CalvoTra.DuelingBlades.Rank.CM
{
	public class CM_REQUEST_LEADERBOARD_PAGE : ClientPacketImpl<CM_REQUEST_LEADERBOARD_PAGE_TEMPLATE>
	{
		public CM_REQUEST_LEADERBOARD_PAGE(PacketId packetId, ByteBuffer writeBuffer, IProtocol protocol, CM_REQUEST_LEADERBOARD_PAGE_TEMPLATE packetTemplate)
			: base(packetId, writeBuffer, protocol, packetTemplate)
		{
		}

		protected override void writeMe(CM_REQUEST_LEADERBOARD_PAGE_TEMPLATE packetTemplate)
		{
			// Writes the rank type byte, then the page index byte, as done in
			// LeaderboardInfo.writeMe.
			writePacketData(packetTemplate.LeaderboardInfo);
		}
	}

	public class CM_REQUEST_LEADERBOARD_PAGE_TEMPLATE : IClientPacketTemplate {

		public LeaderboardInfo LeaderboardInfo;

		public CM_REQUEST_LEADERBOARD_PAGE_TEMPLATE(LeaderboardInfo leaderboardInfo) {
			this.LeaderboardInfo = leaderboardInfo;
		}
	}
}
