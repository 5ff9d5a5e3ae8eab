/*
 * Encrypts and decrypts packets; neither method returns a value, so any result must land on the
 * packet passed in.
 */
namespace CalvoTra.UnityCommons.Network.Encryption
{
	interface IEncryptionService
	{
		void encrypt (IPacket packet);
		void decrypt (IPacket packet);
	}
}
