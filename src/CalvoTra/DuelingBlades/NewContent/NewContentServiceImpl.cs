/*
 * Tracks whether the active player has new content: enough class points, new missions, an unlocked
 * skill not yet learned or dismissed, and main menu entries unlocked by level but never opened.
 * Initialize subscribes to global game events and GUI state events, and each handler recomputes
 * the relevant flags and raises OnNewContentChanged so that views can refresh. Viewed or dismissed
 * state is kept in PlayerPrefs, where only the presence of a key matters. Level-driven checks are
 * ignored until the first main menu GUI update has been seen, which also performs the first menu
 * item evaluation.
 */
using System;
using CalvoTra.DuelingBlades.DataContainers;
using CalvoTra.DuelingBlades.GUIUtility;
using CalvoTra.DuelingBlades.Inn.gui;
using CalvoTra.DuelingBlades.Injection;
using CalvoTra.DuelingBlades.MainMenu;
using CalvoTra.DuelingBlades.Player;
using CalvoTra.DuelingBlades.Skills;
using UnityEngine;


namespace CalvoTra.DuelingBlades.NewContent {
	/// <summary>
	/// Monitors triggers that indicates if new content was unlocked for
	/// the player. Some of new content available is:
	/// 
	/// - A new Class Tree.
	/// - New missions.
	/// - New Skills.
	/// 
	/// This information will be available to any point of the game by the
	/// NewContentService implementation.
	/// </summary>
	public class NewContentServiceImpl : NewContentService {
        /// <summary>
        /// Each key counts as viewed once it exists, whatever value is stored, because only
        /// PlayerPrefs.HasKey is checked.
        /// </summary>
        private const string CHARACTER_MENU_ITEM_PREF = "HAS_VIEWED_CHARACTER_MENU_ITEM";
        private const string ALLIES_MENU_ITEM_PREF = "HAS_VIEWED_ALLIES_MENU_ITEM";
        private const string ENEMIES_MENU_ITEM_PREF = "HAS_VIEWED_ENEMIES_MENU_ITEM";
        private const string ITEM_SHOP_MENU_ITEM_PREF = "HAS_VIEWED_ITEM_SHOP_MENU_ITEM";
        private const string RANKING_MENU_ITEM_PREF = "HAS_VIEWED_RANKING_MENU_ITEM";

        /// <summary>
        /// Internal tags that SetHasViewedContent maps onto the PlayerPrefs keys above;
        /// TRAINING_MENU maps to the enemies key.
        /// </summary>
        private enum NewContentType { CHARACTER_MENU, RANKING_MENU, ALLIES_MENU, TRAINING_MENU, ITEM_SHOP_MENU }

	    public CharactersDataContainer charDataContainer;
	    public SkillData skillData;
        public GUIStateService guiStateService;
        public MainMenuLockManager mainMenuLockManager;
		public event Action OnNewContentChanged;

        /// <summary>
        /// Cached flags that the properties below expose; each one changes only inside the check
        /// methods of this class.
        /// </summary>
        private bool isNewCp;
        private bool isNewMission;
        private bool isNewSkill;
        private bool isCharacterMenuItemNew;
        private bool isAlliesMenuItemNew;
        private bool isTrainingMenuItemNew;
        private bool isItemShopMenuItemNew;
        private bool isRankingMenuItemNew;
        /// <summary>
        /// Stays false until the main menu has been shown once, and OnLeveledUpEvent does nothing
        /// while it is false.
        /// </summary>
        private bool mainMenuInitialized;

        /// <summary>
        /// Only the CP, mission and skill flags count here; the menu item flags do not.
        /// </summary>
        public bool IsAnyNewContent { get { return isNewCp || isNewMission || isNewSkill; } }
        public bool IsNewCp { get { return isNewCp; } }
        public bool IsNewMission { get { return isNewMission; } }
        public bool IsNewSkill { get { return isNewSkill; } }
        public bool IsCharacterMenuItemNew { get { return isCharacterMenuItemNew; } }
        public bool IsAlliesMenuItemNew { get { return isAlliesMenuItemNew; } }
        public bool IsTrainingMenuItemNew { get { return isTrainingMenuItemNew; } }
        public bool IsItemShopMenuItemNew { get { return isItemShopMenuItemNew; } }
        public bool IsRankingMenuItemNew { get { return isRankingMenuItemNew; } }
        

        /// <summary>
        /// Must run after the public fields are assigned, because the handlers read them as soon as
        /// an event fires.
        /// </summary>
        public void Initialize() {
            // The two CP values passed by the event are ignored, and CheckNewCp reads the current
            // points from the active player instead.
            GlobalEventManager.OnCpChanged += (int arg1, int arg2) => CheckNewCp();

            GlobalEventManager.OnActiveMissionsChanged += CheckNewMission;
            
            // Class changes, level ups and skill list changes all lead to the same skill and menu
            // re-evaluation.
            GlobalEventManager.OnPlayerClassChanged += OnLeveledUpEvent;
            GlobalEventManager.OnPlayerLeveledUp += OnLeveledUpEvent;
            GlobalEventManager.OnSkillListChanged += OnLeveledUpEvent;
            guiStateService.OnInnEntered += OnInnEntered;
            guiStateService.OnGUIUpdated += InitMainMenuItems;

            // Opening the enemies window marks the TRAINING_MENU entry as viewed.
            guiStateService.OnOpenedAlliesWindow += () => SetHasViewedContent(NewContentType.ALLIES_MENU);
            guiStateService.OnOpenedEnemiesWindow += () => SetHasViewedContent(NewContentType.TRAINING_MENU);
            guiStateService.OnOpenedRankingWindow += () => SetHasViewedContent(NewContentType.RANKING_MENU);
        }

        /// <summary>
        /// One-shot initializer that marks the main menu as ready and computes the menu item flags
        /// for the first time.
        /// </summary>
        private void InitMainMenuItems(GUIType guiType) {
            if (guiType == GUIType.MainMenu) {
                mainMenuInitialized = true;
                UpdateMenuItemsNewState();
                // Unsubscribes itself, so only the first MainMenu GUI update runs this
                // initialization.
                guiStateService.OnGUIUpdated -= InitMainMenuItems;
            }
        }

        /// <summary>
        /// Saves as ignored new content when players enters the skills 
        /// section of the inn.
        /// </summary>
        private void OnInnEntered(InnTab innTab, MenuOption menuOption) {
            // Pending skills are dismissed only when both the inn tab and the menu option are
            // SKILLS.
            if (innTab == InnTab.SKILLS && menuOption == MenuOption.SKILLS) {
                SetNewSkillsAsIgnored();
            }
            
            // Any other menu option leaves the viewed state unchanged.
            switch(menuOption) {
                case MenuOption.ITEMS: SetHasViewedContent(NewContentType.ITEM_SHOP_MENU); break;
                case MenuOption.INVENTORY: SetHasViewedContent(NewContentType.CHARACTER_MENU); break;
            }
        }

	    /// <summary>
	    /// Always raises OnNewContentChanged after re-checking, even when no flag changed, but only
	    /// once the main menu has been initialized.
	    /// </summary>
	    private void OnLeveledUpEvent() {
	        if (mainMenuInitialized) {
	            CheckNewSkillAvailablility();
	            CheckNewMenuItemUnlocked();
	            NewContentChanged();
	        }
	    }

        private void CheckNewMenuItemUnlocked() {
            var playerLevel = charDataContainer.ActivePlayer.PlayerCommonData.Level;
            // The menu flags are recomputed only when the lock manager reports new unlocked
            // content for the current level.
            if (mainMenuLockManager.HasNewUnlockedContent(playerLevel)) {
                UpdateMenuItemsNewState();
            }
        }

        /// <summary>
        /// A flag is true when the level has reached that entry's unlock level and its viewed key
        /// is absent. For example, at a level equal to FRIENDS_UNLOCK_LEVEL with no allies key
        /// stored, isAlliesMenuItemNew becomes true.
        /// </summary>
        private void UpdateMenuItemsNewState() {
            var playerLevel = charDataContainer.ActivePlayer.PlayerCommonData.Level;

            isCharacterMenuItemNew = playerLevel >= MainMenuLockManager.STATS_UNLOCK_LEVEL
                && !PlayerPrefs.HasKey(CHARACTER_MENU_ITEM_PREF);
            
            isAlliesMenuItemNew = playerLevel >= MainMenuLockManager.FRIENDS_UNLOCK_LEVEL
                && !PlayerPrefs.HasKey(ALLIES_MENU_ITEM_PREF);
            
            isRankingMenuItemNew = playerLevel >= MainMenuLockManager.RANKING_UNLOCK_LEVEL
                && !PlayerPrefs.HasKey(RANKING_MENU_ITEM_PREF);
            
            isItemShopMenuItemNew = playerLevel >= MainMenuLockManager.ITEM_SHOP_UNLOCK_LEVEL
                && !PlayerPrefs.HasKey(ITEM_SHOP_MENU_ITEM_PREF);
            
            isTrainingMenuItemNew = playerLevel >= MainMenuLockManager.ENEMIES_UNLOCK_LEVEL
                && !PlayerPrefs.HasKey(ENEMIES_MENU_ITEM_PREF);
        }

        /// <summary>
        /// Goes over skill list to find out whether there's a new skill 
        /// that can be unlocked by the player.
        /// 
        /// Also stores that information in the local var: isNewSkill.
        /// </summary>
        private void CheckNewSkillAvailablility() {
            var gamePlayer = charDataContainer.ActivePlayer;
            if (gamePlayer != null) {
                var playerClass = gamePlayer.PlayerCommonData.PlayerClassTemplate.PlayerClass;

                // Cleared before the scan so that a skill learned or dismissed since the last
                // check no longer keeps the flag set.
                isNewSkill = false;
                foreach (var skill in skillData.GetAllNonDefaultSkills()) {
                    // A skill qualifies when it belongs to the player's class, its level
                    // requirement is met, the player doesn't own it, and it hasn't been dismissed
                    // for this player.
                    if (skill.PlayerClass == playerClass 
                        && skill.LevelRequirement <= gamePlayer.PlayerCommonData.Level
                        && !gamePlayer.PlayerSkills.HasSkill(skill.SkillId)
                        && !PlayerPrefs.HasKey(GetIgnoredSkillPref(skill.SkillId))) {
                        isNewSkill = true;
                        // One qualifying skill is enough to set the flag, so the scan stops there.
                        break;
                    }
                }
            }
            else {
                isNewSkill = false;
            }
        }

        /// <summary>
        /// Goes over skill list to find ignored skills, if any, to store 
        /// ignored state so that new content icons are not longer shown.
        /// </summary>
        private void SetNewSkillsAsIgnored() {
            // Nothing to dismiss unless a previous check found a skill, which also skips the loop
            // and the re-evaluation below.
            if (!isNewSkill) {
                return;
            }

            var gamePlayer = charDataContainer.ActivePlayer;
            if (gamePlayer != null) {
                var playerClass = gamePlayer.PlayerCommonData.PlayerClassTemplate.PlayerClass;
                
                foreach (var skill in skillData.GetAllNonDefaultSkills()) {
                    if (skill.PlayerClass == playerClass 
                        && skill.LevelRequirement <= gamePlayer.PlayerCommonData.Level
                        && !gamePlayer.PlayerSkills.HasSkill(skill.SkillId)
                        && !PlayerPrefs.HasKey(GetIgnoredSkillPref(skill.SkillId))) {
                        PlayerPrefs.SetInt(GetIgnoredSkillPref(skill.SkillId), 1);
                        // Only the first qualifying skill is marked per call; if another one
                        // remains, the re-check below keeps isNewSkill true.
                        break;
                    }
                }   
            } 
            // Recomputes isNewSkill with the new ignored key stored, then notifies listeners.
            OnLeveledUpEvent(); // force re-eval of new skill available status
        }

        private void CheckNewMission() {
			var gamePlayer = charDataContainer.ActivePlayer;
            if (gamePlayer != null) {
                // The mission flag is taken from the player's own mission list, with no
                // PlayerPrefs involved.
                isNewMission = gamePlayer.PlayerMissions.HasNewMissions();
            }
            else {
                isNewMission = false;
            }
            
            Debug.LogWarning("Checked New Mission: " + isNewMission);

            NewContentChanged();
		}
		
		/// <summary>
		/// Verifies when player has enough Class Points to travel to
		/// the Class Tree.
		/// </summary>
		private void CheckNewCp() {
			var gamePlayer = charDataContainer.ActivePlayer;
            if (gamePlayer != null) {
                // The flag is true at 5 or more class points, so 4 gives false and 5 gives true.
                isNewCp = gamePlayer.PlayerCommonData.ClassPoints >= 5;
            }
            else {
                isNewCp = false;
            }
            
             Debug.LogWarning("Checked CP: " + isNewCp);

            NewContentChanged();
		}
		
        /// <summary>
        /// Raises the event only when there are subscribers, so that no null delegate is invoked.
        /// </summary>
        private void NewContentChanged() {
            if (OnNewContentChanged != null) {
                OnNewContentChanged();
            }
        }

        /// <summary>
        /// Builds the preference key that marks a skill as already viewed on
        /// "new skill notification". This way, icon can be removed.
        /// </summary>
        /// <returns>The preference key for the skill.</returns>
        private string GetIgnoredSkillPref(int skillId) {
            // The key is scoped to the active player, so for player Id 7 and skill 12 it becomes
            // "IgnoredSkill_7_12", and other characters keep their own dismissals.
            return "IgnoredSkill_" + charDataContainer.ActivePlayer.Id + "_" + skillId;
        }
        
        /// <summary>
        /// Updates values for main menu icons based on user actions on counterpart.
        /// </summary>
        private void SetHasViewedContent(NewContentType contentType) {
            
            // Stays false for unhandled types and for content that was already viewed, so
            // listeners are notified only when a key is stored for the first time.
            bool updated = false;
            switch (contentType) {
                case NewContentType.ITEM_SHOP_MENU: updated = UpdateViewedContentPref(ITEM_SHOP_MENU_ITEM_PREF); break;
                case NewContentType.ALLIES_MENU: updated = UpdateViewedContentPref(ALLIES_MENU_ITEM_PREF); break;
                case NewContentType.RANKING_MENU: updated = UpdateViewedContentPref(RANKING_MENU_ITEM_PREF); break;
                case NewContentType.CHARACTER_MENU: updated = UpdateViewedContentPref(CHARACTER_MENU_ITEM_PREF); break;
                case NewContentType.TRAINING_MENU: updated = UpdateViewedContentPref(ENEMIES_MENU_ITEM_PREF); break;
                default: Debug.LogError("Unhandled content type passed to NewContentServiceImpl#SetHasViewedContent " + contentType); break;
            }
            
            
            // The menu flags are recomputed from PlayerPrefs, so the newly stored key clears the
            // matching flag before views refresh.
            if (updated) {
                UpdateMenuItemsNewState();
                NewContentChanged();
            }
        }

        /// <summary>
        /// Returns true only when the key was absent and has now been written, so repeated views
        /// are no-ops.
        /// </summary>
        private bool UpdateViewedContentPref(string prefKey) {
            var needsUpdate = !PlayerPrefs.HasKey(prefKey);
            if (needsUpdate) {
                PlayerPrefs.SetInt(prefKey, 1);    
            }
            return needsUpdate;
        }
	}
}
