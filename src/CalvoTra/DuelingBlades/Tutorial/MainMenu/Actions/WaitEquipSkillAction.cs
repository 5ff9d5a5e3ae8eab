/*
 * A tutorial state that, when started, disables the inn menu's filter menu and menu buttons. Each
 * OnUpdate call asks the player for the skills equipped to the NOVICE class. The first time that
 * list is non-empty, the state asks the manager to finish at once and records FIGHT_MEREK as saved
 * progress. Cleanup turns the tab menu, filter menu, menu buttons and page window back on,
 * including the tab menu that WaitBuySkillAction leaves off.
 */
using System.Collections.Generic;
using CalvoTra.DuelingBlades.MainMenu;
using CalvoTra.DuelingBlades.Player;
using CalvoTra.DuelingBlades.Skills;
using CalvoTra.DuelingBlades.Tutorial.Click;
using UnityEngine;

namespace CalvoTra.DuelingBlades.Tutorial.MainMenu.Actions {

    public class WaitEquipSkillAction : TutorialStateImpl<ActionTemplate>, UpdateTutorialState {
        private readonly string INN_GUI_OBJECT_NAME = "InnMenuGUI";
        private InnMenuGUI innMenuGui;
        private readonly GamePlayer gamePlayer;
        private readonly MainMenuTutorial tutorialManager;
        /// <summary>
        /// Prevents a second finish and save on later OnUpdate calls once an equipped skill is
        /// found.
        /// </summary>
        private bool isCompleted;
        
        public WaitEquipSkillAction(ActionTemplate template, GamePlayer gamePlayer, MainMenuTutorial tutorialManager) : base(template) {
            this.gamePlayer = gamePlayer;
            this.tutorialManager = tutorialManager;
        }

        public override void Start() {
            base.Start();
            innMenuGui = GameObject.Find(INN_GUI_OBJECT_NAME).GetComponent<InnMenuGUI>();
            innMenuGui.EnableFilterMenu(enabled: false);
            innMenuGui.EnableMenuButtons(enabled: false);
        }

        public override void Cleanup() {
            base.Cleanup();
            innMenuGui.EnableTabMenu(enabled: true);
            innMenuGui.EnableFilterMenu(enabled: true);
            innMenuGui.EnableMenuButtons(enabled: true);
            innMenuGui.EnablePageWindow(enabled: true);
        }

        public void OnUpdate() {
            // Only the NOVICE class is checked; a skill equipped to any other class does not
            // complete this step.
            List<EquippedSkill> equippedSkills = gamePlayer.PlayerSkills.getEquippedSkills(PlayerClass.NOVICE);
            if (equippedSkills.Count > 0 && !isCompleted) {
                isCompleted = true;
                tutorialManager.OnFinishedState(cleanupDelay: 0f);
                // Here the save comes after the finish request, the reverse of WaitBuyStickAction.
                // Destroy is false, so the tutorial object stays to run the following states.
                tutorialManager.SaveTutorialState(MainMenuTutorialState.FIGHT_MEREK, false);
            }
        }
    }
}
