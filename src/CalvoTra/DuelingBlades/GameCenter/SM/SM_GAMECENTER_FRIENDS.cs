/*
 * Decodes a server packet listing Game Center friends: readPacket reads a short count, then that
 * many GameCenterAlly records in order.
 */
using CalvoTra.DuelingBlades.GameCenter.PacketData;
using CalvoTra.DuelingBlades.Network;
using CalvoTra.UnityCommons.Network;
using CalvoTra.UnityCommons.Network.Buffer;
using CalvoTra.UnityCommons.Network.Server;

namespace CalvoTra.DuelingBlades.GameCenter.SM {
	/// <summary>
	/// Server message.
	/// Carries the list of the player's Game Center friends.
	/// </summary>
	public class SM_GAMECENTER_FRIENDS : ServerPacketImpl {
		/// <summary>
		/// Null until readPacket runs; its length then equals the count read from the packet.
		/// </summary>
		public GameCenterAlly[] GameCenterFriends;

		public SM_GAMECENTER_FRIENDS(IConnection connection, IProtocol protocol, ByteBuffer readBuffer)
			:
			base(connection, protocol, readBuffer) {

		}

		public override void readPacket() {
			// A zero count gives an empty array and reads no records.
			int count = readShort();
			GameCenterFriends = new GameCenterAlly[count];
			for (int i = 0; i < count; i++) {
				GameCenterFriends[i] = readPacketData<GameCenterAlly>();
			}
		}

	}
}
