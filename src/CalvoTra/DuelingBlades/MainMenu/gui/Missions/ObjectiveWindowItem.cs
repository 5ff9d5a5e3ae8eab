/*
 * Draws mission objective rows as "- description" labels, 300×17 in size. The status variant first
 * draws a "successes/required" count 250 pixels to the right and then the base description.
 * Neither kind reacts to clicks: the base Draw always returns false, and the status variant
 * returns that same value.
 */
using CalvoTra.DuelingBlades.Missions;
using CalvoTra.UnityCommons.Util;
using CalvoTra.UnityCommons.Util.Window;
using UnityEngine;

namespace CalvoTra.DuelingBlades.MainMenu.gui.Missions
{
    public class ObjectiveStatusWindowItem : ObjectiveWindowItem
    {
        private static readonly float OBJECTIVE_INFO_OFFSET_X = 250;
        private readonly Objective objective;

        public ObjectiveStatusWindowItem(Objective objective) : base(objective.ObjectiveTemplate)
        {
            this.objective = objective;
        }

        public override bool Draw(float x, float y)
        {
            // Draws the count, for example 3 successes of 5 required as "3/5", in a rect starting
            // 250 pixels from x. The width is the full 300, so it overlaps the description area.
            GUI.Label(GuiUtil.Vector4ToRect(new Vector4(x+OBJECTIVE_INFO_OFFSET_X, y, WIDTH, HEIGHT)), 
            objective.SuccessCount+"/"+objectiveTemplate.Completions, GUI.skin.customStyles[12]);
            // The description is drawn after the count, using the same skin style.
            return base.Draw(x, y);
        }
    }

    public class ObjectiveWindowItem : WindowItem 
    {
        protected readonly ObjectiveTemplate objectiveTemplate;

        public ObjectiveWindowItem(ObjectiveTemplate objectiveTemplate)
        {
            this.objectiveTemplate = objectiveTemplate;
        }

        protected static readonly float WIDTH = 300;
        protected static readonly float HEIGHT = 17;
        public float Width
        {
            get { return WIDTH; }
        }

        public float Height
        {
            get { return HEIGHT; }
        }

        public virtual bool Draw(float x, float y)
        {
            GUI.Label(GuiUtil.Vector4ToRect(new Vector4(x, y, WIDTH, HEIGHT)), "- " + objectiveTemplate.Description, GUI.skin.customStyles[12]);
            // Objective rows are display-only, so a click is never reported.
            return false;
        }
    }
}
