/*
 * Decodes the server's init packet into PublicRSAKey, reading a length prefix and then the key
 * bytes from the buffer given to the constructor.
 */
using UnityEngine;
using CalvoTra.UnityCommons.Network.Buffer;
using CalvoTra.UnityCommons.Network.Server;
using CalvoTra.UnityCommons.Network;
using CalvoTra.DuelingBlades.Network;

namespace CalvoTra.DuelingBlades.StartupPage.SM
{
    public class SM_INIT : ServerPacketImpl
    {
        public byte[] PublicRSAKey;

        public SM_INIT(IConnection connection, IProtocol protocol, ByteBuffer readBuffer) : base(connection, protocol, readBuffer) 
        {
        }

        public override void readPacket()
        {
            // The 16-bit length must be read first because it sets how many key bytes follow.
            short keySize = this.readShort();
            this.PublicRSAKey = this.readBytes(keySize);

            Debug.Log("Read SM_INIT Byte Key Size: " + keySize + " with key " + this.PublicRSAKey);
        }
    }
}
