/*
 * Extends ItemInfo for equippable items with an appearance id and the list of per-class equip
 * records.
 */
using CalvoTra.DuelingBlades.Network;
using CalvoTra.UnityCommons.Network.Buffer;

namespace CalvoTra.DuelingBlades.Items.PacketData
{
	public class EquippedItemInfo : ItemInfo
	{
		public int AppearanceId;
		public EquippedInfo[] EquippedInfos;
		
		#region IPacketData implementation
		
		/// <summary>
		/// Reads the extra fields before the base ones: appearance id, a short count, that many
		/// EquippedInfo records, then object id, item id and count. A count of 0 gives an empty
		/// array.
		/// </summary>
		public override void readMe (IProtocol protocol, ByteBuffer readBuffer)
		{
			AppearanceId = protocol.readInt (readBuffer);
			int size = protocol.readShort (readBuffer);
			EquippedInfos = new EquippedInfo [size];
			for (int i = 0; i < size; i++) {
				EquippedInfos [i] = protocol.readPacketData<EquippedInfo> (readBuffer);
			}
			base.readMe (protocol, readBuffer);
		}
		
		#endregion
	}
}
