/*
 * Network record saying which slot an item occupies for one player class; readMe reads the slot
 * and then the class, both as enums.
 */
using CalvoTra.DuelingBlades.Network;
using CalvoTra.DuelingBlades.Player;
using CalvoTra.DuelingBlades.Player.Items;
using System;
using CalvoTra.UnityCommons.Network.Buffer;

namespace CalvoTra.DuelingBlades.Items.PacketData
{
	public class EquippedInfo : IPacketData
	{
		public EquipSlot EquippedSlot;
		public PlayerClass EquippedClass;
		
		public EquippedInfo ()
		{
		}
		
		public EquippedInfo (EquipSlot equippedSlot, PlayerClass equippedClass) {
			EquippedSlot = equippedSlot;
			EquippedClass = equippedClass;
		}
		
		public void writeMe (IProtocol protocol, ByteBuffer writeBuffer)
		{
			throw new NotImplementedException ();
		}
		
		/// <summary>
		/// The field order must match the packet: slot first, class second; swapping them would
		/// misread both values.
		/// </summary>
		public void readMe (IProtocol protocol, ByteBuffer readBuffer)
		{
			EquippedSlot = (EquipSlot)protocol.readEnum (readBuffer, typeof (EquipSlot));
			EquippedClass = (PlayerClass)protocol.readEnum (readBuffer, typeof (PlayerClass));
		}
	}
}
