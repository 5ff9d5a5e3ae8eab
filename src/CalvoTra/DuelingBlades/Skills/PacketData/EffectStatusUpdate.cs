/*
 * Packet data for an active effect's status: an int skill id, a one-byte remaining duration and a
 * nested EffectsInfo, in that wire order.
 */
using CalvoTra.DuelingBlades.Network;
using CalvoTra.UnityCommons.Network.Buffer;

namespace CalvoTra.DuelingBlades.Skills.PacketData
{
	public class EffectStatusUpdate : IPacketData
	{
		public int SkillId;
		/// <summary>
		/// Being a byte, the duration can only range from 0 to 255.
		/// </summary>
		public byte RemainingDuration;
		public EffectsInfo EffectInfo;

		public EffectStatusUpdate()
		{
		}

		public void writeMe(IProtocol protocol, ByteBuffer writeBuffer)
		{
			protocol.writeInt(writeBuffer, SkillId);
			protocol.writeByte(writeBuffer, RemainingDuration);
			protocol.writePacketData(writeBuffer, EffectInfo);
		}

		public void readMe(IProtocol protocol, ByteBuffer readBuffer)
		{
			SkillId = protocol.readInt(readBuffer);
			RemainingDuration = protocol.readByte(readBuffer);
			EffectInfo = protocol.readPacketData<EffectsInfo>(readBuffer);
		}
	}
}
