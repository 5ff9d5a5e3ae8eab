/*
 * Turns a packet template into a finished packet. The assigned clientPacketFactory builds the
 * packet, and generatePacket calls writePacket right away. clientPacketFactory must be set before
 * the first call.
 */
using CalvoTra.UnityCommons.Network.Buffer;

namespace CalvoTra.UnityCommons.Network.Client
{
    public class ClientPacketServiceImpl : IClientPacketService {
        private static readonly int BUFFER_SIZE = 8192;
        public IClientPacketFactory clientPacketFactory;
        private readonly ByteBuffer writeBuffer;

        public ClientPacketServiceImpl()
        {
            writeBuffer = ByteBuffer.allocate(BUFFER_SIZE);
        }

        public virtual IClientPacket generatePacket(IClientPacketTemplate clientPacketTemplate)
        {
            IClientPacket packet = clientPacketFactory.createClientPacket(clientPacketTemplate);
            packet.writePacket();
            return packet;
        }
    }
}
