/*
 * Handles the SM_BLOCK_RECONNECTION packet by telling the injected connection service to block
 * reconnection, passing true for both of its flags.
 */
using CalvoTra.DuelingBlades.Injection;
using CalvoTra.UnityCommons.Network.Server;
using CalvoTra.Duelingblades.Network;

namespace CalvoTra.Duelingblades.Network.ServerPackets
{
    public class SM_BLOCK_RECONNECTION_REQUEST : ServerRequestImpl<SM_BLOCK_RECONNECTION>
    {
        /// <summary>
        /// Resolved from the injector when the handler object is constructed, not on each packet.
        /// </summary>
        IServerConnectionService serverConnectionService = DuelingBladesInjector.IServerConnectionService;
        protected override void run(SM_BLOCK_RECONNECTION serverPacket)
        {
            serverConnectionService.BlockReconnection(true, true);
        }
    }
}
