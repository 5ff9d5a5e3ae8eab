/*
 * Draws a completed mission as the base name button and adds a "completions/max" counter next to
 * it. The counter appears only for missions that can be completed more than once. The base
 * button's click result is returned as-is.
 */
using CalvoTra.DuelingBlades.Missions;
using UnityEngine;

namespace CalvoTra.DuelingBlades.MainMenu.gui.Missions
{
    public class CompletedMissionWindowItem : MissionWindowItem
    {
        private static readonly int PERCENT_X_OFFSET = 260;
        private static readonly int PERCENT_Y_OFFSET = 5;

        public CompletedMissionWindowItem(MissionService missionService, CompletedMission completedMission) : base(missionService, completedMission.MissionTemplate)
        {
            this.completedMission = completedMission;
        }

        /// <summary>
        /// Supplies the completion count shown in the counter. The template itself is passed to the
        /// base constructor.
        /// </summary>
        public readonly CompletedMission completedMission;

        public override bool Draw(float x, float y)
        {
            var drawn = base.Draw(x, y);
            var percentInfo = new Rect(x + PERCENT_X_OFFSET, y + PERCENT_Y_OFFSET, 30, 20);

            // A single-completion mission shows only its name. A repeatable one with
            // MaxCompletions 5 and 2 completions shows "2/5".
            if (missionTemplate.MaxCompletions > 1)
            {
                GUI.Label(percentInfo,
                    completedMission.Completions + "/" + missionTemplate.MaxCompletions,
                    GUI.skin.customStyles[6]);
            }
            return drawn;
        }
    }
}
