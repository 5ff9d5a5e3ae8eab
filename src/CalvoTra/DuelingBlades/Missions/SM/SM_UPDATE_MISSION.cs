/*
 * Decodes a server message carrying the state of one active mission, in the same entry format the
 * mission list uses for its active section.
 */
using System.Runtime.CompilerServices;
using CalvoTra.DuelingBlades.Missions.PacketData;
using CalvoTra.DuelingBlades.Network;
using CalvoTra.UnityCommons.Network;
using CalvoTra.UnityCommons.Network.Buffer;
using CalvoTra.UnityCommons.Network.Server;
namespace CalvoTra.DuelingBlades.Missions.SM
{
	public class SM_UPDATE_MISSION : ServerPacketImpl
	{
		public ActiveMissionPacketData MissionData;

		public SM_UPDATE_MISSION(IConnection connection, IProtocol protocol, ByteBuffer readBuffer) : base(connection, protocol, readBuffer)
		{
		}

		public override void readPacket()
		{
			// The packet body is that single entry, with no count prefix.
			MissionData = readPacketData<ActiveMissionPacketData>();
		}
	}
}
