/*
 * Adds a completion-percentage label to the right of the base mission-name button for an accepted
 * mission. The label appears only when the mission has more than one objective, and the base
 * button's click result is passed back unchanged.
 */
using CalvoTra.DuelingBlades.Missions;
using UnityEngine;

namespace CalvoTra.DuelingBlades.MainMenu.gui.Missions
{
    public class ActiveMissionWindowItem : MissionWindowItem
    {
        public readonly Mission mission;
        private static readonly int PERCENT_X_OFFSET = 230;
        private static readonly int PERCENT_Y_OFFSET = 5;

        public ActiveMissionWindowItem(MissionService missionService, Mission mission) : base(missionService, mission.MissionTemplate)
        {
            this.mission = mission;
        }

        public override bool Draw(float x, float y)
        {
            var returnBool = base.Draw(x, y);
            
            var percentInfo = new Rect(x + PERCENT_X_OFFSET, y + PERCENT_Y_OFFSET, 60,
                21);

            if (!mission.IsSingleObjectiveMission)
            {
                // GetPercentComplete is scaled by 100 and the int cast truncates it, so 0.456
                // shows as "45%".
                GUI.Label(percentInfo, (int)(mission.GetPercentComplete()*100)+"%", GUI.skin.customStyles[6]);
            }

            return returnBool;
        }
    }
}
