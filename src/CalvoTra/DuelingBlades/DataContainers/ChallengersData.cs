/*
 * Read access to challenger info, keyed by a byte id.
 */
using System.Collections.Generic;
using CalvoTra.DuelingBlades.Challengers;

namespace CalvoTra.DuelingBlades.DataContainers
{
    public interface ChallengersData
    {
        Dictionary<byte, ChallengerInfo> Challengers { get; }

    }
}
