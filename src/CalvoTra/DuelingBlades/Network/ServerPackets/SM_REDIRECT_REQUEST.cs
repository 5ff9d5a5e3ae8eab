/*
 * Handles SM_REDIRECT packets with an empty run, so a redirect changes nothing on the client and
 * its fields are never read.
 */
using CalvoTra.DuelingBlades.Injection;
using CalvoTra.UnityCommons.Network.Server;
using CalvoTra.Duelingblades.Network;

namespace CalvoTra.Duelingblades.Network.ServerPackets
{
    public class SM_REDIRECT_REQUEST : ServerRequestImpl<SM_REDIRECT>
    {
        protected override void run(SM_REDIRECT serverPacket)
        {
            //do nothing
        }
    }
}
