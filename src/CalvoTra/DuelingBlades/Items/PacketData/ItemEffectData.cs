/*
 * Network record for an active timed effect: the item id and its start time, read as an int then a
 * long.
 */
using CalvoTra.DuelingBlades.Network;
using System;
using CalvoTra.UnityCommons.Network.Buffer;

namespace CalvoTra.DuelingBlades.Items.PacketData
{
	public class ItemEffectData : IPacketData
	{
		public int ItemId;
		/// <summary>
		/// ItemEffectsServiceImpl treats this value as epoch milliseconds when it works out the
		/// remaining time.
		/// </summary>
		public long StartTime;
		
		public ItemEffectData ()
		{
		}
		
		public void writeMe (IProtocol protocol, ByteBuffer writeBuffer)
		{
			throw new NotImplementedException ();
		}
		
		public void readMe (IProtocol protocol, ByteBuffer readBuffer)
		{
			ItemId = protocol.readInt (readBuffer);
			StartTime = protocol.readLong (readBuffer);
		}
	}
}
