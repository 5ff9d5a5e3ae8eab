/*
 * Client packet service whose single override calls the base generatePacket and returns its
 * result, so packet generation behaves as in ClientPacketServiceImpl.
 */
using CalvoTra.UnityCommons.Network.Client;
using UnityEngine;

// ReSharper disable once CheckNamespace
namespace CalvoTra.DuelingBlades.Network
{
    public class DuelingBladesClientPacketService : ClientPacketServiceImpl {
        public override IClientPacket generatePacket(IClientPacketTemplate clientPacketTemplate) {
            return base.generatePacket(clientPacketTemplate);
        }
    }
}
