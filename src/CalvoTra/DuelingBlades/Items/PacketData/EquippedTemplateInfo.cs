/*
 * Network record pairing an item template id with an appearance id, read as two ints in that
 * order.
 */
using System;
using CalvoTra.DuelingBlades.Network;
using CalvoTra.UnityCommons.Network.Buffer;

namespace CalvoTra.DuelingBlades.Items.PacketData
{
	public class EquippedTemplateInfo : IPacketData
	{
		/// <summary>
		/// Both fields stay 0 after the parameterless constructor until readMe fills them.
		/// </summary>
		public int ItemId;
		public int AppearanceId;
		
		public EquippedTemplateInfo ()
		{
		}
		
		public EquippedTemplateInfo (int itemId, int appearanceId) {
			ItemId = itemId;
			AppearanceId = appearanceId;
		}
		
		public void writeMe (IProtocol protocol, ByteBuffer writeBuffer)
		{
			throw new NotImplementedException ();
		}
		
		public void readMe (IProtocol protocol, ByteBuffer readBuffer)
		{
			ItemId = protocol.readInt (readBuffer);
			AppearanceId = protocol.readInt (readBuffer);
		}
	}
}
