/*
 * Decodes one item change whose payload depends on a flag byte. readMe reads the object id and the
 * flag, then only the fields whose flag bits are set, in fixed bit order. The Has methods test
 * those same bits; ItemServiceImpl later uses them to decide which steps to apply.
 */
using CalvoTra.DuelingBlades.Player;
using CalvoTra.DuelingBlades.Player.Items;
using CalvoTra.DuelingBlades.Network;
using CalvoTra.UnityCommons.Network.Buffer;

namespace CalvoTra.Duelingblades.Items.PacketData
{
	public class ItemUpdate : IPacketData
	{
		/// <summary>
		/// Each flag is a separate bit, so several can be combined in one byte; for example, 0x09
		/// sets both the new and equip bits.
		/// </summary>
		private static readonly byte ITEM_UPDATE_NEW_FLAG = 0x01;
		private static readonly byte ITEM_UPDATE_COUNT_FLAG = 0x02;
		private static readonly byte ITEM_UPDATE_SPOT_FLAG = 0x04;
		private static readonly byte ITEM_UPDATE_EQUIP_FLAG = 0x08;
		private static readonly byte ITEM_UPDATE_APPEARANCE_FLAG = 0x10;
		private static readonly byte ITEM_UPDATE_DELETE_FLAG = 0x80;
		
		public long ItemOid;
		/// <summary>
		/// Stays 0 until readMe runs, so every Has method returns false on a fresh instance.
		/// </summary>
		private byte flag;
		
		public int ItemId;
		public int Count;
		
		public int Spot;
		public EquipSlot NewSlot;
		
		public PlayerClass EquippedClass;
		
		public int AppearanceId;
		
		public bool DeleteUpdate = false;

		public ItemUpdate ()
		{
		}
		
		public void writeMe (IProtocol protocol, ByteBuffer writeBuffer)
		{
			throw new System.NotImplementedException();
		}
		
		/// <summary>
		/// The read order must match the sender's: with flag 0x09 the stream holds the object id,
		/// the flag, the item id, then the slot and class enums, and nothing else.
		/// </summary>
		public void readMe (IProtocol protocol, ByteBuffer readBuffer)
		{
			ItemOid = protocol.readLong (readBuffer);
			flag = protocol.readByte (readBuffer);
			if (HasNewUpdate ()) {
				ItemId = protocol.readInt (readBuffer);
			}
			if (HasCountUpdate ()) {
				Count = protocol.readInt (readBuffer);
			}
			if (HasSpotUpdate ()) {
				Spot = protocol.readInt (readBuffer);
			}
			if (HasEquipUpdate ()) {
				NewSlot = (EquipSlot)protocol.readEnum (readBuffer, typeof(EquipSlot));
				EquippedClass = (PlayerClass)protocol.readEnum (readBuffer, typeof (PlayerClass));
			}
			// Fields whose bit is clear keep their defaults; for example, AppearanceId stays 0.
			if (HasAppearanceUpdate ()) {
				AppearanceId = protocol.readInt (readBuffer);
			}
			// Delete carries no payload; the bit is copied into DeleteUpdate so callers can read
			// it as a field.
			if (HasDeleteUpdate ()) {
				DeleteUpdate = true;
			}
		}
		
		public bool HasNewUpdate () {
			return (flag & ITEM_UPDATE_NEW_FLAG) == ITEM_UPDATE_NEW_FLAG;
		}
		
		public bool HasCountUpdate () {
			return (flag & ITEM_UPDATE_COUNT_FLAG) == ITEM_UPDATE_COUNT_FLAG;
		}
		
		public bool HasSpotUpdate () {
			return (flag & ITEM_UPDATE_SPOT_FLAG) == ITEM_UPDATE_SPOT_FLAG;
		}
		
		public bool HasEquipUpdate () {
			return (flag & ITEM_UPDATE_EQUIP_FLAG) == ITEM_UPDATE_EQUIP_FLAG;
		}	

		public bool HasAppearanceUpdate () {
			return (flag & ITEM_UPDATE_APPEARANCE_FLAG) == ITEM_UPDATE_APPEARANCE_FLAG;
		}
		
		public bool HasDeleteUpdate () {
			return (flag & ITEM_UPDATE_DELETE_FLAG) == ITEM_UPDATE_DELETE_FLAG;
		}
		
		public override string ToString ()
		{
			return "[ItemUpdate uid=" + ItemOid + ", itemId=" + ItemId + ", count=" + Count + ", spot=" + 
				Spot + ", equipslot=" + NewSlot + ", equippedClass=" + EquippedClass + ", appearanceId=" + AppearanceId +
				", deleteUpdate=" + DeleteUpdate + "]";
		}
	}
}
