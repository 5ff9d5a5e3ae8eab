/*
 * Looks up a PlayerClassTemplate by PlayerClass value and reports a count of entries.
 */
using CalvoTra.DuelingBlades.Player;
using CalvoTra.UnityCommons.XML;

namespace CalvoTra.DuelingBlades.DataContainers
{
    public interface PlayerClassData
    {
        PlayerClassTemplate GetPlayerClassTemplate(PlayerClass playerClass);

        int Count();
    }
}
