/*
 * Holds the fields that CM_AUTH_ENCRYPTED writes. Version is read from the GameConfig "VERSION"
 * parameter instead of being passed in.
 */
using CalvoTra.DuelingBlades.Config;
using CalvoTra.DuelingBlades.Facebook;
using CalvoTra.UnityCommons.Network.Client;

namespace CalvoTra.DuelingBlades.StartupPage.CM
{
	public class CM_AUTH_ENCRYPTED_TEMPLATE : IClientPacketTemplate
	{
		public readonly byte[] EncryptedData;
		public int Version;

		public string UserName;
		public string AccessToken;
		
		public string PlayerId;
		public PlatformType PlatformType;

		public string RequestIds;

		public CM_AUTH_ENCRYPTED_TEMPLATE(byte[] encryptedData, string userName, string accessToken, PlatformType platformType, string userId, string requestIds)
		{
			EncryptedData = encryptedData;
			UserName = userName;
			AccessToken = accessToken;
			// Read once when the template is constructed.
			Version = GameConfig.GetIntParam("VERSION");
			RequestIds = requestIds;

			// The userId argument is stored as PlayerId.
			PlayerId = userId;
			PlatformType = platformType;
		}
	}
}
