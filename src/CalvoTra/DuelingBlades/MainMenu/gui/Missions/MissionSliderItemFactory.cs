/*
 * Builds WindowItem lists for the active and the completed mission views.
 */
using System.Collections.Generic;
using CalvoTra.UnityCommons.Util.Window;

namespace CalvoTra.DuelingBlades.MainMenu.gui.Missions
{
    public interface MissionSliderItemFactory
    {
        List<WindowItem> CreateActiveMissions();

        List<WindowItem> CreateCompletedMissions();
    }
}
