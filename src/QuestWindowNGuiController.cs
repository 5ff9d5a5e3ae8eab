/*
 * Mirrors the quest state held by QuestServiceManager into NGUI labels, sprites and buttons, and
 * forwards button presses back to that manager. Start subscribes to the quest state's change event
 * and new-challenger event when the manager is present, and it hooks the buttons. OnDestroy undoes
 * both. The window refreshes when it opens and whenever either event fires. Each refresh also
 * recomputes the diamond cost of fighting right away from the number of wins still needed.
 */
using System;
using UnityEngine;
using CalvoTra.DuelingBlades;
using CalvoTra.DuelingBlades.BattleRoom;
using CalvoTra.DuelingBlades.Injection;
using CalvoTra.DuelingBlades.Quest;

public class QuestWindowNGuiController : MonoBehaviour {
	
	[Serializable]
	public class QuestWindow{
		public GameObject goRoot;
		public UIButton btnExit;
		public UIButton btnMission;
		public UILabel lblMissionProgress;
		public UISlicedSprite spriteEnemy;
		public UILabel lblEnemyLvl;
		public UIButton btnShuffle;
		public GameObject enemyPanel;
		public UIButton btnFight;
		public UIButton btnFightNowWithDiamonds;
		public UILabel lblEncounterNowWithDiamondsCost;
		public UILabel lblWinsToUnlock;
		public UILabel lblUnlockMsg;
		public UILabel lblChallengedByMsg;
		public UILabel lblEnemyToUnlockName;
		public UISlicedSprite	spriteEnemyToUnlock;
		public UILabel lblNextMissionGoldReward;
		public UILabel lblNextMissionExpReward;
	}
	
	/// <summary>
	/// Set only by UpdateQuestWindow. It holds the wins needed minus one, or 0 when at most one win
	/// is needed. The fight-now handler checks the player's diamonds against this value.
	/// </summary>
	private int encounterNowWithDiamondsCost;
	
	public QuestWindow guiReferences;

	private QuestServiceManager qsm = DuelingBladesInjector.QuestServiceManager;
	private CalvoTra.DuelingBlades.Player.PlayerService player = DuelingBladesInjector.PlayerService;
	private CalvoTra.DuelingBlades.Popup_Window.PopupService popupService = DuelingBladesInjector.PopupService;
	void Start(){
		if(qsm != null){
			qsm.qs.QuestStateChangedEvent += UpdateQuestWindow;
			qsm.qs.NewChallengerToFightChosenEvent += RollEnemyList;
		}
		SetButtonEventHooks();
	}
	
	void OnDestroy(){
		try{
			UIEventListener.Get(guiReferences.btnExit.gameObject).onClick -= OnClick_Quest_Exit;
			UIEventListener.Get(guiReferences.btnFight.gameObject).onClick -= OnClick_Quest_Fight;
			UIEventListener.Get(guiReferences.btnFightNowWithDiamonds.gameObject).onClick -= OnClick_Quest_FightNowWithDiamonds;
			UIEventListener.Get(guiReferences.btnMission.gameObject).onClick -= OnClick_Quest_Mission;
			UIEventListener.Get(guiReferences.btnShuffle.gameObject).onClick -= OnClick_Quest_Shuffle;
			UIEventListener.Get(guiReferences.enemyPanel.gameObject).onClick -= OnClick_EnemyTap;
			
			if(qsm != null){
				qsm.qs.QuestStateChangedEvent -= UpdateQuestWindow;
				qsm.qs.NewChallengerToFightChosenEvent -= RollEnemyList;
			}
		}catch(Exception){
			Debug.LogWarning("Error removing quest windows' UI event hooks.");
		}
	}
	
	private void SetButtonEventHooks(){
		UIEventListener.Get(guiReferences.btnExit.gameObject).onClick += OnClick_Quest_Exit;
		UIEventListener.Get(guiReferences.btnFight.gameObject).onClick += OnClick_Quest_Fight;
		UIEventListener.Get(guiReferences.btnFightNowWithDiamonds.gameObject).onClick += OnClick_Quest_FightNowWithDiamonds;
		UIEventListener.Get(guiReferences.btnMission.gameObject).onClick += OnClick_Quest_Mission;
		UIEventListener.Get(guiReferences.btnShuffle.gameObject).onClick += OnClick_Quest_Shuffle;
		UIEventListener.Get(guiReferences.enemyPanel.gameObject).onClick += OnClick_EnemyTap;
	}	

	public void ShowQuestWindow(){
		UpdateQuestWindow();
		guiReferences.goRoot.SetActiveRecursively(true);
		
		// SetActiveRecursively(true) on the root turns every child back on, so this second refresh
		// reapplies the per-widget active flags that UpdateQuestWindow sets.
		UpdateQuestWindow();
	}
	
	public void CloseQuestWindow(){
		guiReferences.goRoot.SetActiveRecursively(false);
	}
	
	public void OnClick_EnemyTap(GameObject go){
		qsm.Tapped();
	}
	
	public void OnClick_Quest_FightNowWithDiamonds(GameObject go){
		// When the player has too few diamonds, a buy-diamonds popup opens instead, keyed with
		// "QUEST_FIGHT_NOW".
		if(player.ActivePlayer.PlayerCommonData.Diamonds >= encounterNowWithDiamondsCost){
			qsm.fightNowWithDiamonds();
		}else{
			popupService.DisplayBuyDiamond("QUEST_FIGHT_NOW");			
		}
	}

	public void OnClick_Quest_Mission(GameObject go){
		
	}

	public void OnClick_Quest_Fight(GameObject go){
		// The window closes only when Fight reports success.
		if(qsm.Fight()){
			CloseQuestWindow();
		}
	}
	
	public void OnClick_Quest_Shuffle(GameObject go){
		qsm.Shuffle();
	}
	
	public void OnClick_Quest_Exit(GameObject go){
		CloseQuestWindow();
	}
	
	public void RollEnemyList(){
		UpdateQuestWindow();
	}
	
	public void UpdateQuestWindow(){
		guiReferences.spriteEnemy.spriteName = qsm.qs.CurrentEnemySpriteName;
		guiReferences.lblEnemyLvl.text = qsm.qs.CurrentEnemyLevel;
		
		int winsToUnlock = qsm.qs.WinsToUnlockNextStep;
		// A value of 0 hides all unlock widgets. A value above 1 shows the wins label with the
		// count minus one (3 becomes "2"). Any other value, including exactly 1, shows the
		// challenged-by message together with the unlock sprite.
		if(winsToUnlock == 0){
			guiReferences.lblWinsToUnlock.active = false;
			guiReferences.lblUnlockMsg.active = false;
			guiReferences.lblChallengedByMsg.active = false;
			guiReferences.spriteEnemyToUnlock.active = false;
		}else if (winsToUnlock > 1){
			guiReferences.lblWinsToUnlock.active = true;
			guiReferences.lblUnlockMsg.active = true;			
			guiReferences.lblChallengedByMsg.active = false;
			guiReferences.spriteEnemyToUnlock.active = true;
			guiReferences.lblWinsToUnlock.text = (winsToUnlock - 1).ToString();
		}else{
			guiReferences.lblWinsToUnlock.active = false;
			guiReferences.lblUnlockMsg.active = false;
			guiReferences.lblChallengedByMsg.active = true;
			guiReferences.spriteEnemyToUnlock.active = true;
		}
		
		guiReferences.spriteEnemyToUnlock.spriteName = qsm.qs.EnemyToUnlockSpriteName;
		guiReferences.lblEnemyToUnlockName.text = qsm.qs.EnemyToUnlockName;
		
		guiReferences.btnShuffle.isEnabled = qsm.qs.CanShuffle;
		// The Fight button is disabled whenever the quest state reports DisplayTapMe.
		guiReferences.btnFight.isEnabled = !qsm.qs.DisplayTapMe;

		if(qsm.qs.CurrentMission != null){
			// The mission button and label are toggled only when the button's current state
			// differs, so the recursive activation is not repeated on every refresh.
			if(!guiReferences.btnMission.gameObject.active){
				guiReferences.btnMission.gameObject.SetActiveRecursively(true);
				guiReferences.lblMissionProgress.gameObject.SetActiveRecursively(true);
			}
			guiReferences.lblMissionProgress.text = qsm.qs.CurrentMissionProgress;
		}else{
			if(guiReferences.btnMission.gameObject.active){
				guiReferences.btnMission.gameObject.SetActiveRecursively(false);
				guiReferences.lblMissionProgress.gameObject.SetActiveRecursively(false);
			}
		}
		
		guiReferences.lblNextMissionExpReward.text = qsm.qs.MissionToUnlockExpReward;
		guiReferences.lblNextMissionGoldReward.text = qsm.qs.MissionToUnlockGoldReward;
		
		// Uses the same threshold as the unlock widgets. For example, 4 wins needed gives a cost
		// of 3, shown as "3". With 1 or 0 wins needed, the button is hidden, the cost is 0 and the
		// label shows "--".
		if(winsToUnlock > 1){
			guiReferences.btnFightNowWithDiamonds.gameObject.active = true; 
			encounterNowWithDiamondsCost = winsToUnlock-1;
			guiReferences.lblEncounterNowWithDiamondsCost.text = encounterNowWithDiamondsCost.ToString();
		}else{
			guiReferences.btnFightNowWithDiamonds.gameObject.active = false;
			encounterNowWithDiamondsCost = 0;
			guiReferences.lblEncounterNowWithDiamondsCost.text = "--";
		}
	}	
}
