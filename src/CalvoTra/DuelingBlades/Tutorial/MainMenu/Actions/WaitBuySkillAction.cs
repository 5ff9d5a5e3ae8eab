/*
 * A tutorial state that, when started, turns off the inn menu GUI's menu buttons and tab menu.
 * Each OnUpdate call then checks whether the player owns at least one skill, and the first time
 * that holds it tells the manager the state is finished. Cleanup turns the menu buttons back on
 * but leaves the tab menu off; WaitEquipSkillAction re-enables it later.
 */
using CalvoTra.DuelingBlades.Player;
using CalvoTra.DuelingBlades.Tutorial.Click;
using UnityEngine;

namespace CalvoTra.DuelingBlades.Tutorial.MainMenu.Actions {

    public class WaitBuySkillAction : TutorialStateImpl<ActionTemplate>, UpdateTutorialState {
        private InnMenuGUI innMenuGui;
        private readonly GamePlayer gamePlayer;
        private readonly TutorialManager tutorialManager;
        private readonly string INN_GUI_OBJECT_NAME = "InnMenuGUI";
        /// <summary>
        /// Set the first time the skill check passes, so later OnUpdate calls cannot report the
        /// state finished a second time.
        /// </summary>
        private bool isCompleted;

        public WaitBuySkillAction(ActionTemplate template, GamePlayer gamePlayer, TutorialManager tutorialManager) : base(template) {
            this.gamePlayer = gamePlayer;
            this.tutorialManager = tutorialManager;
        }
        
        public override void Start() {
            base.Start();
            innMenuGui = GameObject.Find(INN_GUI_OBJECT_NAME).GetComponent<InnMenuGUI>();
            innMenuGui.EnableMenuButtons(enabled: false);
            innMenuGui.EnableTabMenu(enabled: false);
        }

        public override void Cleanup() {
            base.Cleanup();
            // innMenuGui is assigned only in Start, so Cleanup assumes Start has already run.
            innMenuGui.EnableMenuButtons(enabled: true);
        }

        public void OnUpdate() {
            if (gamePlayer.PlayerSkills.SkillsCount > 0 && !isCompleted) {
                isCompleted = true;
                // Passes a cleanup delay of zero rather than the template's DelayNextState.
                tutorialManager.OnFinishedState(cleanupDelay: 0f);
            }
        }
    }
}
