/*
 * Turns each received buffer into a packet object and queues it. The protocol reads the raw id,
 * which is narrowed to a byte PacketId; the factory builds the packet from the rest of the buffer,
 * and the request service queues the result.
 */
using CalvoTra.UnityCommons.Network;
using CalvoTra.UnityCommons.Network.Buffer;
using CalvoTra.UnityCommons.Network.Server;

namespace CalvoTra.DuelingBlades.Network
{
    public class DuelingBladesServerPacketHandler : ServerPacketHandlerImpl
    {
        public IProtocol protocol;

        public IServerPacketFactory serverPacketFactory;

        public ServerRequestService serverRequestService;

        protected override void handlePacket(IConnection connection, ByteBuffer readBuffer)
        {
            var rawPacketId = protocol.readPacketId(readBuffer);

            var packetId = new PacketId((byte) rawPacketId);

            var serverPacket = serverPacketFactory.createServerPacket(connection, packetId, readBuffer);

            serverRequestService.queueServerPacket(serverPacket);
        }
    }
}
