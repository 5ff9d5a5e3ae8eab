/*
 * A main-menu click step that also locks the inn menu: after the base click setup, it finds the
 * inn GUI by object name and turns its menu buttons off.
 */
using UnityEngine;

namespace CalvoTra.DuelingBlades.Tutorial.MainMenu.Actions {

    public class SkillsFilterClickAction : MainMenuClickActionImpl<MainMenuClickActionTemplate> {
        private const string INN_GUI_OBJECT_NAME = "InnMenuGUI";
        public SkillsFilterClickAction(MainMenuClickActionTemplate template) : base(template) { }

        public override void Start() {
            base.Start();
            // GameObject.Find returns null when no active object has this name, so the inn menu
            // must already be loaded and active before this state starts.
            InnMenuGUI innMenuGui = GameObject.Find(INN_GUI_OBJECT_NAME).GetComponent<InnMenuGUI>();
            innMenuGui.EnableMenuButtons(enabled: false);
        }
    }
}
