/*
 * A tutorial state that runs a clash minigame between the player and a guard. Start shows a
 * dialog, registers this entity as the minigame starter's tutorial handler, hides the battle UI
 * and starts the clash. HandleEndScore judges the score and ends the clash. Cleanup unregisters
 * the handler, destroys the dialog and brings the battle UI back only after a win.
 */
using System;
using CalvoTra.DuelingBlades.Creature;
using CalvoTra.DuelingBlades.Tutorial;
using CalvoTra.DuelingBlades.Tutorial.Click;
using UnityEngine;
using CalvoTra.DuelingBlades;

namespace CalvoTra.DuelingBlades.Tutorial.Combat.Actions
{
	public class ClashEntity: TutorialStateImpl<ClashTemplate> 
	{
		private readonly NGUICombatTutorialManager tutorialManager;
		private readonly GameCreature sidPlayer;
   		private readonly GameCreature imperialGuard;
		private ClashController clashController;
		private MiniGameStarter miniGameStarter;
		private GameObject dialogInstance;
		private bool activePlayerWon;
		
		public ClashEntity (
			ClashTemplate template, 
			GameCreature sidPlayer, 
			GameCreature imperialGuard, 
			NGUICombatTutorialManager tutorialManager) : base(template) 
		{
			this.tutorialManager = tutorialManager;
   			this.sidPlayer = sidPlayer;
   			this.imperialGuard = imperialGuard;
		}
		
		public override void Start () 
		{
			base.Start();
			
			dialogInstance = (GameObject) UnityEngine.Object.Instantiate(template.DialogPrefab);
			GameObject battleFieldManager = GameObject.Find("BattleFieldManager");
			miniGameStarter = battleFieldManager.GetComponentInChildren<MiniGameStarter>();
			miniGameStarter.TutorialMinigameHandler = this;
			this.tutorialManager.DisableBattleUI();
			clashController = battleFieldManager.GetComponentInChildren<ClashController>();
			clashController.StartClash(sidPlayer.CreatureGameObject, imperialGuard.CreatureGameObject);
		}

		
		public void HandleEndScore(int score)
		{
			Debug.Log("End Clash Handling with score: " + score + " versus required " + template.RequiredScore); 
			

			// A failure lowers the target on the template itself, so the lower target carries over
			// to every later try. For example, with 50 required and a decrease of 10, a failed
			// score of 40 sets the next requirement to 40.
			if(score >= template.RequiredScore) {
				tutorialManager.OnFinishedState();
				activePlayerWon = true;
			}
			else {
				activePlayerWon = false;
				template.RequiredScore -= template.DecreaseScoreAmountPerFail;
				tutorialManager.OnFailedClash();
			}
			
			// Receives the requirement after any decrease above.
			clashController.EndClash(activePlayerWon, !activePlayerWon, score, template.RequiredScore);
		}
		
		
		public override void Cleanup () 
		{
			base.Cleanup ();
			
			miniGameStarter.TutorialMinigameHandler = null;
			
			if(activePlayerWon) {
				tutorialManager.EnableBattleUI();
			}
			
			UnityEngine.Object.Destroy(dialogInstance);
		}
		
	}
}
