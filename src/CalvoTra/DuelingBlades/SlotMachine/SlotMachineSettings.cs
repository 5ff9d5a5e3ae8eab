/*
 * Slot machine settings read from a server packet: four integers followed by a count-prefixed list
 * of item appearance ids. The type is only ever deserialized; writing it throws.
 */
using System;
using CalvoTra.DuelingBlades.Network;
using CalvoTra.UnityCommons.Network.Buffer;

namespace CalvoTra.DuelingBlades.SlotMachine
{
	public class SlotMachineSettings : IPacketData
	{
		public Int32 FreeSpins;
		public Int32 SpinCost;
		public Int32 UberSpinCost;
		public Int32 CurrentWinStreak;
		public Int32[] ItemApperanceIds;
		
		public void writeMe(IProtocol protocol, ByteBuffer writeBuffer)
		{
			// The client never sends these settings, so serialization is refused.
			throw new NotSupportedException();
		}

		public void readMe(IProtocol protocol, ByteBuffer readBuffer)
		{
			// Field order must match the server's layout: free spins, spin cost, uber spin cost,
			// win streak, then the list.
			FreeSpins = protocol.readInt(readBuffer);
			SpinCost = protocol.readInt(readBuffer);
			UberSpinCost = protocol.readInt(readBuffer);
			CurrentWinStreak = protocol.readInt(readBuffer);
			
			// The count is a short. For example, a count of 3 is followed by three ints; 0 gives
			// an empty array, and a negative count makes the array allocation throw
			// OverflowException.
			int listLength = protocol.readShort(readBuffer);
			ItemApperanceIds = new Int32[listLength];
			for(int i = 0; i < listLength; i++)
			{
				this.ItemApperanceIds[i] = protocol.readInt(readBuffer);
			}
		}
		
		
		public override string ToString ()
		{
			return string.Format ("[SlotMachineSettings FreeSpins={0}, SpinCost={1}, UberSpinCost={2}, ItemApperanceIds={3}]", 
				this.FreeSpins,
				this.SpinCost,
				this.UberSpinCost,
				this.ItemApperanceIds);
		}
	}
}
