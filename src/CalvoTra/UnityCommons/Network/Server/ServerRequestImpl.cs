/*
 * Casts the incoming packet to T and passes it to the typed run; a packet of another type throws
 * InvalidCastException.
 */
using UnityEngine;

namespace CalvoTra.UnityCommons.Network.Server
{
    public abstract class ServerRequestImpl<T> : IServerRequest where T:ServerPacketImpl {

        public void run(ServerPacketImpl serverPacket)
        {
            run((T) serverPacket);
        }

        protected abstract void run(T serverPacket);
    }
}
