/*
 * Decodes a server message reporting a finished mission: readPacket reads the mission's id, then
 * its completion count, into public fields for later handlers.
 */
using System.Runtime.CompilerServices;
using CalvoTra.DuelingBlades.Network;
using CalvoTra.UnityCommons.Network;
using CalvoTra.UnityCommons.Network.Buffer;
using CalvoTra.UnityCommons.Network.Server;
namespace CalvoTra.DuelingBlades.Missions.SM
{
	public class SM_COMPLETE_MISSION : ServerPacketImpl
	{
		public int MissionId;

		public byte Completions;

		public SM_COMPLETE_MISSION(IConnection connection, IProtocol protocol, ByteBuffer readBuffer) : base(connection, protocol, readBuffer)
		{
		}

		public override void readPacket()
		{
			// The int must be read before the byte, matching their order on the wire.
			MissionId = readInt();
			Completions = readByte();
		}
	}
}
