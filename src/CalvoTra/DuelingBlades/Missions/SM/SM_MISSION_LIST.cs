/*
 * Decodes the server's full mission list, made of two length-prefixed sections: active missions
 * first, then completed ones. readPacket allocates each array from its 16-bit count and fills it
 * entry by entry with readPacketData, so both sections are consumed in one pass.
 */
using System.Runtime.CompilerServices;
using CalvoTra.DuelingBlades.Missions.PacketData;
using CalvoTra.DuelingBlades.Network;
using CalvoTra.UnityCommons.Network;
using CalvoTra.UnityCommons.Network.Buffer;
using CalvoTra.UnityCommons.Network.Server;
namespace CalvoTra.DuelingBlades.Missions.SM
{
	public class SM_MISSION_LIST : ServerPacketImpl
	{
		public ActiveMissionPacketData[] ActiveMissionData;

		public CompletedMissionPacketData[] CompletedMissionData;

		public SM_MISSION_LIST(IConnection connection, IProtocol protocol, ByteBuffer readBuffer) : base(connection, protocol, readBuffer)
		{
		}

		public override void readPacket()
		{
			// A count of zero yields an empty array; as a short, a count can be at most 32767.
			short activeMissionCount = readShort();
			ActiveMissionData = new ActiveMissionPacketData[activeMissionCount];
			for (int i = 0; i < activeMissionCount; i++)
			{
				ActiveMissionData[i] = readPacketData<ActiveMissionPacketData>();
			}
			// This count is read only after every active entry has been consumed, because the
			// sections are sequential.
			short completedMissionCount = readShort();
			CompletedMissionData = new CompletedMissionPacketData[completedMissionCount];
			for (int j = 0; j < completedMissionCount; j++)
			{
				CompletedMissionData[j] = readPacketData<CompletedMissionPacketData>();
			}
		}
	}
}
