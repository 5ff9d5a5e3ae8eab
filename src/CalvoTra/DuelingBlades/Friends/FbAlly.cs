/*
 * Network record of an ally: a friend's identity plus online flag, level, Bp and the time of the
 * last AP gift. It includes checks for whether the gift delay has passed and how long remains.
 */
using CalvoTra.DuelingBlades.Config;
using CalvoTra.DuelingBlades.Network;
using CalvoTra.DuelingBlades.Player.PacketData;
using CalvoTra.UnityCommons.Network.Buffer;
using static CalvoTra.UnityCommons.Util.DateUtil;

namespace CalvoTra.Duelingblades.Friends
{
	public class FbAlly : IPacketData 
	{
		/// <summary>
		/// Read once from game config when the class is first used; it is treated as milliseconds,
		/// since the remaining time is divided by 1000 to get seconds.
		/// </summary>
		private static readonly long GIVE_AP_DELAY_TIME = GameConfig.GetLongParam("GIVE_AP_DELAY_TIME");

		public FbFriend FriendInfo;
		public bool Online;
		public byte Level;
		public int Bp;
		public long TimeOfLastApGiftInMs;

		public virtual string PictureURL {get{ return FriendInfo.PictureURL;}}

		public void CopyFrom(FbAlly otherAlly)
		{
			// A null FriendInfo in the update keeps the current one; every other field is always
			// overwritten.
			if(otherAlly.FriendInfo != null)
			{
				this.FriendInfo = otherAlly.FriendInfo;
			}
			this.Online = otherAlly.Online;
			this.Level = otherAlly.Level;
			this.Bp = otherAlly.Bp;
			this.TimeOfLastApGiftInMs = otherAlly.TimeOfLastApGiftInMs;
		}
		
		public virtual void writeMe(IProtocol protocol, ByteBuffer writeBuffer)
		{
			protocol.writePacketData(writeBuffer, FriendInfo);
			protocol.writeBool(writeBuffer, Online);
			protocol.writeByte(writeBuffer, Level);
			protocol.writeInt(writeBuffer, Bp);
		}
		
		public virtual void readMe(IProtocol protocol, ByteBuffer readBuffer)
		{
			// Fields are read in a fixed order that must match the layout of the incoming data.
			FriendInfo = protocol.readPacketData<FbFriend>(readBuffer);
			Online = protocol.readBool(readBuffer);
			Level = protocol.readByte(readBuffer);
			Bp = protocol.readInt(readBuffer);
			TimeOfLastApGiftInMs = protocol.readLong(readBuffer);
		}

		internal bool CanGiveAP()
		{
			// Uses a strict comparison, so a gift is still blocked at exactly the delay; with a
			// delay of 3600000 and the last gift at 1000000, a server time of 4600000 gives false.
			long timeFromLastGift = ServerTime.GetServerTime() - TimeOfLastApGiftInMs;
			return timeFromLastGift > GIVE_AP_DELAY_TIME;
		}

		internal string getTimeToNextGiftString()
		{
			long timeFromLastGift = ServerTime.GetServerTime() - TimeOfLastApGiftInMs;
			// Turns the remaining milliseconds into whole seconds; for example, 3725000 ms left
			// gives 3725 s, shown as 1 hours 2 minutes and 5 seconds. Once the delay has passed,
			// the parts come out negative.
			int seconds = (int)(GIVE_AP_DELAY_TIME - timeFromLastGift)/1000;
			int s = seconds % 60;
			int m = (seconds / 60) % 60;
			int h = seconds / (60*60);
			return string.Format("{0} hours {1} minutes and {2} seconds", h, m, s);
		}
	}
}
