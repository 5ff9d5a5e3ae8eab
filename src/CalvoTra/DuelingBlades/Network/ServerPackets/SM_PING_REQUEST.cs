/*
 * Handles SM_PING packets with an empty run, so receiving one has no client-side effect.
 */
using CalvoTra.DuelingBlades.Injection;
using CalvoTra.UnityCommons.Network.Server;
using CalvoTra.Duelingblades.Network;

namespace CalvoTra.Duelingblades.Network.ServerPackets
{
    public class SM_PING_REQUEST : ServerRequestImpl<SM_PING>
    {
        protected override void run(SM_PING serverPacket)
        {
            //do nothing
        }
    }
}
