/*
 * Forwards each SM_PACKET_RESULT to the injected packet response service, passing the packet's
 * responsePacket and responseResult values unchanged to whatever listens on that service.
 */
using CalvoTra.DuelingBlades.Injection;
using CalvoTra.DuelingBlades.Network.ResponseService;
using CalvoTra.UnityCommons.Network.Server;
using CalvoTra.Duelingblades.Network;

namespace CalvoTra.Duelingblades.Network.ServerPackets
{
    public class SM_PACKET_RESULT_REQUEST : ServerRequestImpl<SM_PACKET_RESULT>
    {
        public readonly  PacketResponseService packetResponseService = DuelingBladesInjector.PacketResponseService;
       
        protected override void run(SM_PACKET_RESULT serverPacket)
        {
            this.packetResponseService.BroadcastResponseResult(serverPacket.responsePacket, serverPacket.responseResult);
        }
    }
}
