/*
 * Server packet whose readPacket decodes the incoming payload into a NotificationRequest and keeps
 * it in the public Request field.
 */
using CalvoTra.DuelingBlades.Network;
using CalvoTra.UnityCommons.Network.Server;
using CalvoTra.UnityCommons.Network.Buffer;
using CalvoTra.UnityCommons.Network;

namespace CalvoTra.DuelingBlades.Notifications.SM
{
    public class SM_NOTIFICATION : ServerPacketImpl
    {
        public NotificationRequest Request;

        public SM_NOTIFICATION(IConnection connection, IProtocol protocol, ByteBuffer readBuffer) : base(connection, protocol, readBuffer) { }

		public override void readPacket()
        {
            // The base class's generic readPacketData does the decoding, so Request is only filled
            // once readPacket has run.
            Request = base.readPacketData<NotificationRequest>();
        }
    }
}
