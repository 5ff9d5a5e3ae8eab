/*
 * Base network record for an inventory item: object id, template id and stack count.
 */
using CalvoTra.DuelingBlades.Network;
using System;
using CalvoTra.UnityCommons.Network.Buffer;

namespace CalvoTra.DuelingBlades.Items.PacketData
{
	public class ItemInfo : IPacketData
	{
		public long ItemOid;
		public int ItemId;
		public int Count;
		
		public ItemInfo ()
		{
		}
		
		public virtual void writeMe (IProtocol protocol, ByteBuffer writeBuffer)
		{
			throw new NotImplementedException ();
		}
		
		/// <summary>
		/// Virtual, so subclasses such as EquippedItemInfo can read their own fields first and then
		/// call this.
		/// </summary>
		public virtual void readMe (IProtocol protocol, ByteBuffer readBuffer)
		{
			ItemOid = protocol.readLong (readBuffer);
			ItemId = protocol.readInt (readBuffer);
			Count = protocol.readInt (readBuffer);
		}
	}
}
