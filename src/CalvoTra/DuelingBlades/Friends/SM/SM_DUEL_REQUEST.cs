/*
 * Decodes a server packet about a duel request, reading in turn whether this side is the
 * requestor, the other player's id and name, and a one-byte time value.
 */
using System;
using CalvoTra.DuelingBlades.Player.PacketData;
using CalvoTra.UnityCommons.Network;
using CalvoTra.UnityCommons.Network.Buffer;
using CalvoTra.UnityCommons.Network.Server;
using CalvoTra.DuelingBlades.Network;

namespace CalvoTra.Duelingblades.Friends.SM
{
	public class SM_DUEL_REQUEST : ServerPacketImpl
	{
		public bool requestor;
		public PlayerId otherPlayerId;
		public String otherPlayerName;
		public byte time;

		public SM_DUEL_REQUEST( IConnection connection, IProtocol protocol, ByteBuffer readBuffer ) : base( connection, protocol, readBuffer )
		{
			
		}

		/// <summary>
		/// Reads fields one after another from the buffer, so this order must match the order in
		/// which they were written.
		/// </summary>
		public override void readPacket()
		{
			this.requestor = readBool();
			otherPlayerId = this.readPacketData<PlayerId>();
			this.otherPlayerName = this.readString();
			this.time = this.readByte();
		}
	}
}
