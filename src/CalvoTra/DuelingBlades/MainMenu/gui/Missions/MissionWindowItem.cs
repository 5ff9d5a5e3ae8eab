/*
 * Base for mission rows: a fixed 295×34 button labelled with the template name. Subclasses call
 * Draw first, then overlay their own labels at fixed offsets from the same x and y. ItemSize
 * reports how many slots the row takes in the slider: repeatable missions take two, all others
 * take one.
 */
using CalvoTra.DuelingBlades.Missions;
using CalvoTra.UnityCommons.Util.Window;
using UnityEngine;

namespace CalvoTra.DuelingBlades.MainMenu.gui.Missions
{
    public abstract class MissionWindowItem : WindowItem
    {
        private static readonly int LARGE_SIZE = 2;
        private static readonly int NORMAL_SIZE = 1;

        public readonly MissionTemplate missionTemplate;
        protected readonly MissionService missionService;

        protected MissionWindowItem(MissionService missionService, MissionTemplate missionTemplate)
        {
            this.missionTemplate = missionTemplate;
            this.missionService = missionService;
        }

        private static readonly float width = 295;
        private static readonly float height = 34;

        public float Width
        {
            get { return width; }
        }

        public float Height
        {
            get { return height; }
        }

        public int ItemSize
        {
            // Returns 2 when MaxCompletions is above 1, which matches the missions that
            // CompletedMissionWindowItem gives a counter.
            get { return missionTemplate.MaxCompletions>1 ? LARGE_SIZE : NORMAL_SIZE; }
        }

        /// <summary>
        /// GUI.Button returns true only on the IMGUI event in which the button is clicked. The
        /// caller uses that value to react to a selection.
        /// </summary>
        public virtual bool Draw(float x, float y)
        {
            var questInfo = new Rect(x, y, width, height);
            return GUI.Button(questInfo, missionTemplate.Name, GUI.skin.customStyles[4]);
        }
    }
}
