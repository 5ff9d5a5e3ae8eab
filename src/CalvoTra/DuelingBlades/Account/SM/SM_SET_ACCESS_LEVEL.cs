/*
 * Decodes a server packet that carries an account's access level, reading one enum value from the
 * buffer into a public field.
 */
using CalvoTra.DuelingBlades.Network;
using CalvoTra.UnityCommons.Network;
using CalvoTra.UnityCommons.Network.Buffer;
using CalvoTra.UnityCommons.Network.Server;
namespace CalvoTra.DuelingBlades.Account.SM {
	public class SM_SET_ACCESS_LEVEL : ServerPacketImpl {
		/// <summary>
		/// Holds the enum's default until readPacket runs.
		/// </summary>
		public AccessLevel AccountAccessLevel;

		public SM_SET_ACCESS_LEVEL(IConnection connection, IProtocol protocol, ByteBuffer readBuffer) : base(connection, protocol, readBuffer) {
		}

		public override void readPacket() {
			AccountAccessLevel = (AccessLevel) readEnum(typeof(AccessLevel));
		}
	}
}
