using CalvoTra.DuelingBlades.Facebook;
using CalvoTra.DuelingBlades.Network;
using CalvoTra.UnityCommons.Network.Buffer;

namespace CalvoTra.DuelingBlades.Player.PacketData
{
	/// <summary>
	/// A player's id: the user id on its platform, that platform, and the platform's picture of the
	/// player. Two ids are equal when platform id and platform are; the picture is left out.
	/// </summary>
	public class PlayerId : IPacketData
	{
		/// <summary>
		/// Stands for no player, e.g. the tutorial's own character.
		/// </summary>
		public static readonly PlayerId NULL_PLAYER_ID = new PlayerId(0, default(PlatformType), string.Empty);

		public long PlatformId { get; private set; }
		public PlatformType PlatformType { get; private set; }
		public string PictureURL { get; private set; }

		private PlayerId()
		{
		}

		public PlayerId(long platformId, PlatformType platformType, string pictureURL)
		{
			PlatformId = platformId;
			PlatformType = platformType;
			PictureURL = pictureURL;
		}

		/// <summary>
		/// Order is platform id, platform, then picture url; readMe reads the same.
		/// </summary>
		public void writeMe(IProtocol protocol, ByteBuffer writeBuffer)
		{
			protocol.writeLong(writeBuffer, PlatformId);
			protocol.writeByte(writeBuffer, (int) PlatformType);
			protocol.writeString(writeBuffer, PictureURL);
		}

		public void readMe(IProtocol protocol, ByteBuffer readBuffer)
		{
			PlatformId = protocol.readLong(readBuffer);
			PlatformType = (PlatformType) protocol.readEnum(readBuffer, typeof(PlatformType));
			PictureURL = protocol.readString(readBuffer);
		}

		public override bool Equals(object obj)
		{
			PlayerId other = obj as PlayerId;
			return other != null && other.PlatformId == PlatformId && other.PlatformType == PlatformType;
		}

		public override int GetHashCode()
		{
			return PlatformId.GetHashCode() * 31 + (int) PlatformType;
		}

		public static bool operator ==(PlayerId a, PlayerId b)
		{
			return ReferenceEquals(a, null) ? ReferenceEquals(b, null) : a.Equals(b);
		}

		public static bool operator !=(PlayerId a, PlayerId b)
		{
			return !(a == b);
		}

		public override string ToString()
		{
			return PlatformType + ":" + PlatformId;
		}
	}
}
