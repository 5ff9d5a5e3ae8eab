/*
 * Decodes a server message carrying one flag that tells whether the server is in shutdown state.
 */
using CalvoTra.DuelingBlades.Network;
using CalvoTra.UnityCommons.Network.Buffer;
using CalvoTra.UnityCommons.Network.Server;

namespace CalvoTra.DuelingBlades.Shutdown.SM {
    public class SM_SET_SHUTDOWN_STATE : ServerPacketImpl {

        public bool InShutdown;

        public SM_SET_SHUTDOWN_STATE(CalvoTra.UnityCommons.Network.IConnection connection,
            IProtocol protocol, ByteBuffer readBuffer)
            : base(connection, protocol, readBuffer) {
        }

        public override void readPacket() {
            // This single boolean is the whole payload.
            InShutdown = readBool();
        }

    }
}
