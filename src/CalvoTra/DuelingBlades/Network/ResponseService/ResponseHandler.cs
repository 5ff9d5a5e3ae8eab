/*
 * Pairs the response type a listener waits for with the callback that PacketResponseService
 * invokes when a result of that type arrives.
 */
using CalvoTra.DuelingBlades.Network.ResponseService;

namespace CalvoTra.DuelingBlades.Network.ResponseService
{
    public class ResponseHandler
    {
        public readonly ResponsePacket ResponseType;
        public readonly ReceivedResponse ReceivedResponse;

        internal ResponseHandler(ResponsePacket responseType, ReceivedResponse receivedResponse)
        {
            ResponseType = responseType;
            ReceivedResponse = receivedResponse;
        }
    }
}
