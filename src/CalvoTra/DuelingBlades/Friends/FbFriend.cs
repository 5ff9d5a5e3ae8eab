/*
 * Network record of a friend: a name and a PlayerId, written and read in that order, with the
 * picture URL taken from the PlayerId.
 */
using CalvoTra.DuelingBlades.Network;
using CalvoTra.DuelingBlades.Player.PacketData;
using CalvoTra.UnityCommons.Network.Buffer;

namespace CalvoTra.Duelingblades.Friends
{
	public class FbFriend : IPacketData
	{
		public string Name;
		public PlayerId PlayerId;

		/// <summary>
		/// Throws NullReferenceException if PlayerId has not been set.
		/// </summary>
		internal string PictureURL {get{ return PlayerId.PictureURL;}}

		public void writeMe(IProtocol protocol, ByteBuffer writeBuffer)
		{
			protocol.writeString(writeBuffer, Name);
			protocol.writePacketData(writeBuffer, PlayerId);
		}
		
		public void readMe(IProtocol protocol, ByteBuffer readBuffer)
		{
			Name = protocol.readString(readBuffer);
			PlayerId = protocol.readPacketData<PlayerId>(readBuffer);
		}
	}
}
