/*
 * Implements IEncryptionService with encrypt and decrypt bodies that do nothing, so packets pass
 * through unchanged.
 */
using CalvoTra.UnityCommons.Network;
using CalvoTra.UnityCommons.Network.Encryption;

namespace CalvoTra.DuelingBlades.Network
{
    public class EncryptionServiceImpl : IEncryptionService
    {
        public EncryptionServiceImpl()
        {
        }

        public void encrypt(IPacket packet)
        {
        }

        public void decrypt(IPacket packet)
        {
        }
    }
}
