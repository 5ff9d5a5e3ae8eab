/*
 * A tutorial state driven by an event instead of per-frame polling. Start subscribes to the class
 * tree manager's attribute-added event, and the callback finishes the state using the template's
 * DelayNextState. Cleanup removes the subscription.
 */
using CalvoTra.DuelingBlades.ClassTree;
using CalvoTra.DuelingBlades.Tutorial.Click;
using UnityEngine;

namespace CalvoTra.DuelingBlades.Tutorial.MainMenu.Actions {

    public class WaitSelectTreeAttribute : TutorialStateImpl<ActionTemplate> {
        private readonly string INN_GUI_OBJECT_NAME = "InnMenuGUI";
        private InnMenuGUI innMenuGui;
        private readonly MainMenuTutorial tutorialManager;
        private readonly ClassTreeManager classTreeManager;

        public WaitSelectTreeAttribute(ActionTemplate template, ClassTreeManager classTreeManager, MainMenuTutorial tutorialManager) : base(template) {
            this.classTreeManager = classTreeManager;
            this.tutorialManager = tutorialManager;
        }

        public override void Start() {
            base.Start();
            classTreeManager.OnAddClassAttribute += OnSelectAttribute;
        }

        /// <summary>
        /// Both parameters are ignored: adding an attribute for any class, at any upgrade level,
        /// finishes the state.
        /// </summary>
        private void OnSelectAttribute(Player.PlayerClass playerClass, int upgradeLevel) {
            tutorialManager.OnFinishedState(template.DelayNextState);
        }

        public override void Cleanup() {
            base.Cleanup();
            // Without this removal the manager's event would keep calling OnFinishedState for a
            // state that has already ended.
            classTreeManager.OnAddClassAttribute -= OnSelectAttribute;
        }
    }
}
