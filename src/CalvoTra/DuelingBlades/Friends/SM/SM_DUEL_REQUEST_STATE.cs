/*
 * Decodes a server packet that carries a player name followed by a State value. readPacket fills
 * the two public fields in that order.
 */
using CalvoTra.DuelingBlades.Network;
using CalvoTra.UnityCommons.Network;
using CalvoTra.UnityCommons.Network.Buffer;
using CalvoTra.UnityCommons.Network.Server;

namespace CalvoTra.Duelingblades.Friends.SM
{
	public class SM_DUEL_REQUEST_STATE : ServerPacketImpl
	{
		public string playerName;
		public State state;

		public SM_DUEL_REQUEST_STATE (IConnection connection, IProtocol protocol, ByteBuffer readBuffer)
			: base (connection, protocol, readBuffer)
		{
		}

		public override void readPacket ()
		{
			playerName = readString();
			// The enum is read after the string, so this order has to match the packet's byte
			// layout.
			state = (State) readEnum(typeof (State));
		}
	}
}
