/*
 * Decodes the server's authentication reply (result, user id and user name) and then sets the
 * shared server clock from one more value in the same message.
 */
using CalvoTra.DuelingBlades.Network;
using CalvoTra.UnityCommons.Network;
using CalvoTra.UnityCommons.Network.Buffer;
using CalvoTra.UnityCommons.Network.Server;
using CalvoTra.UnityCommons.Util;

namespace CalvoTra.DuelingBlades.StartupPage.SM
{
    public class SM_AUTH_RESPONSE_ENCRYPTED : ServerPacketImpl, ServerPacketForceHandleAfterDC
    {
        public AuthResult authResult;
        public long UserId;
        public string UserName;

        public SM_AUTH_RESPONSE_ENCRYPTED(IConnection connection, IProtocol protocol, ByteBuffer readBuffer) : base(connection, protocol, readBuffer) { }

        /// <summary>
        /// Reads must follow the wire order (enum, long, string, long), because each read consumes
        /// the next bytes of the buffer.
        /// </summary>
        public override void readPacket()
        {
            this.authResult = (AuthResult)readEnum(typeof(AuthResult));
            this.UserId = readLong();
            this.UserName = readString();
            // The trailing long goes into the static DateUtil.ServerTime instead of a field on
            // this packet.
            DateUtil.ServerTime = new ServerTime(readLong());
        }
    }
}
