/*
 * Read access to battlefield templates, keyed by integer id.
 */
using System.Collections.Generic;
using CalvoTra.DuelingBlades.BattleRoom;

namespace CalvoTra.DuelingBlades.DataContainers
{
    public interface BattleFieldData
    {
        Dictionary<int, BattleFieldTemplate> BattleFieldTemplates { get; }

    }
}
