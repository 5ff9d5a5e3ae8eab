/*
 * Authentication packet marked as a PreloadingPacket. writeMe writes the version, user name,
 * access token, player id, platform byte, request ids and finally the encrypted bytes. This fixed
 * order is the wire layout, so the receiver must read the fields in the same sequence. The T1 to
 * T7 log lines mark progress after each write.
 */
using CalvoTra.UnityCommons.Network;
using CalvoTra.UnityCommons.Network.Buffer;
using CalvoTra.UnityCommons.Network.Client;
using UnityEngine;
using CalvoTra.DuelingBlades.Network;

namespace CalvoTra.DuelingBlades.StartupPage.CM
{
	public class CM_AUTH_ENCRYPTED : ClientPacketImpl<CM_AUTH_ENCRYPTED_TEMPLATE>, PreloadingPacket
	{
		public CM_AUTH_ENCRYPTED(PacketId packetId, ByteBuffer writeBuffer, IProtocol protocol, CM_AUTH_ENCRYPTED_TEMPLATE packetTemplate) : base(packetId, writeBuffer, protocol, packetTemplate)
		{

		}

		protected override void writeMe(CM_AUTH_ENCRYPTED_TEMPLATE packetTemplate)
		{

			int accessTokenLength = packetTemplate.AccessToken.Length;
			int encryptedDataLength = packetTemplate.EncryptedData.Length;
			writeInt(packetTemplate.Version);
			Debug.Log("T1");
			writeString(packetTemplate.UserName);
			Debug.Log("T2");
			writeString(packetTemplate.AccessToken);
			Debug.Log("T3");
			writeString(packetTemplate.PlayerId);
			Debug.Log("T4");
			// The cast keeps only the low 8 bits of the platform value.
			writeByte((byte) packetTemplate.PlatformType);
			Debug.Log("T5");
			writeString(packetTemplate.RequestIds);
			Debug.Log("T6");
			writeBytes(packetTemplate.EncryptedData);
			Debug.Log("T7");
		}
	}
}
