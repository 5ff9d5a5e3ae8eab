/*
 * Game connection that only passes its socket provider to ConnectionImpl and adds no behavior of
 * its own.
 */
using CalvoTra.UnityCommons.Network;

// ReSharper disable once CheckNamespace
namespace CalvoTra.DuelingBlades.Network
{
    public class DuelingBladesConnection : ConnectionImpl {
        public DuelingBladesConnection(SocketProvider socketProvider) : base(socketProvider){}
    }
}
