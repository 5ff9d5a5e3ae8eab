/*
 * A tutorial state that disables the inn menu's filter menu when it starts. Each OnUpdate call
 * checks whether the player's inventory holds item 1001. The first time it does, the state records
 * TRAINER_HALL_INTRO as the saved tutorial progress without destroying the manager, then finishes
 * using the template's delay. Cleanup re-enables the menu buttons, the filter menu and the page
 * window.
 */
using CalvoTra.DuelingBlades.Player;
using CalvoTra.DuelingBlades.Tutorial.Click;
using UnityEngine;
using CalvoTra.DuelingBlades.MainMenu;

namespace CalvoTra.DuelingBlades.Tutorial.MainMenu.Actions {

    public class WaitBuyStickAction : TutorialStateImpl<ActionTemplate>, UpdateTutorialState {
        private readonly GamePlayer gamePlayer;
        private readonly MainMenuTutorial tutorialManager;
        private InnMenuGUI innMenuGui;
        /// <summary>
        /// Latches on the first successful check so the save and finish run only once.
        /// </summary>
        private bool completed;
        private readonly int STICK_ITEM_ID = 1001;
        private readonly string INN_GUI_OBJECT_NAME = "InnMenuGUI";

        public WaitBuyStickAction(ActionTemplate template, MainMenuTutorial tutorialManager, GamePlayer gamePlayer) : base(template) {
            this.tutorialManager = tutorialManager;
            this.gamePlayer = gamePlayer;
        }

        public override void Start() {
            base.Start();
            innMenuGui = GameObject.Find(INN_GUI_OBJECT_NAME).GetComponent<InnMenuGUI>();
            innMenuGui.EnableFilterMenu(enabled: false);
        }

        public override void Cleanup() {
            base.Cleanup();
            innMenuGui.EnableMenuButtons(enabled: true);
            innMenuGui.EnableFilterMenu(enabled: true);
            innMenuGui.EnablePageWindow(enabled: true);
        }

        public void OnUpdate() {
            if (!completed && gamePlayer.PlayerInventory.HasItem(STICK_ITEM_ID)) {
                completed = true;
                // Saved before finishing, so if the game closes during the delay,
                // MainMenuTutorial.Start still resumes at TRAINER_HALL_INTRO. Passing false keeps
                // the tutorial object alive.
                tutorialManager.SaveTutorialState(MainMenuTutorialState.TRAINER_HALL_INTRO, false);
                tutorialManager.OnFinishedState(template.DelayNextState);
            }
        }
    }

}
