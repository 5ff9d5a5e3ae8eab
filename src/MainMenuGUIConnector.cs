/*
 * Main-menu action handler. It sends the player to a quick battle, to the shops, the inn or the
 * class tree, or to a practice challenge. Each action checks unlock level, AP, equipped skills or
 * server shutdown first. A failed check shows an error popup. A passing check opens the target GUI
 * through guiManager or sends a request through IServerConnectionService. All services come from
 * DuelingBladesInjector when the fields initialize. Init and OnDestroy add and remove the
 * class-change subscription under the same battleLobbyCallbacks check, so the two stay paired.
 */
using CalvoTra.Duelingblades.Network;
using CalvoTra.DuelingBlades.Challengers;
using CalvoTra.DuelingBlades.Config;
using CalvoTra.DuelingBlades.Inn.gui;
using CalvoTra.DuelingBlades.MainMenu;
using CalvoTra.DuelingBlades.Player;
using CalvoTra.DuelingBlades.Popup_Window;
using CalvoTra.DuelingBlades.Popup_Window.Options.Buttons;
using CalvoTra.DuelingBlades.Shutdown;
using CalvoTra.DuelingBlades.Tutorial.MainMenu;
using CalvoTra.UnityCommons.Util;
using UnityEngine;
using CalvoTra.DuelingBlades.BattleLobby;
using CalvoTra.DuelingBlades.Injection;
using CalvoTra.UnityCommons.Util.Loading;
using Object = System.Object;

public class MainMenuGUIConnector : GUIController
{
    /// <summary>
    /// Shown by RequestJoinQuickBattle when the active player has no equipped skills.
    /// </summary>
    public static readonly string NEED_EQUIPPED_SKILLS_ERROR = "You must have at least one skill equipped to battle. Remember, you must setup every new obtained class!";
    
    private IServerConnectionService serverConnectionService = DuelingBladesInjector.IServerConnectionService;
    private BattleLobbyCallbacks.BattleLobbyInfoEvent onEnterredBattleLobby;
    private BattleLobbyCallbacks battleLobbyCallbacks = DuelingBladesInjector.BattleLobbyCallbacks;
    private ILoadLevelUtil loadLevelUtil = DuelingBladesInjector.ILoadLevelUtil;
    private DuelingBladesCharacterGeneratorFactory characterGeneratorFactory = DuelingBladesInjector.DuelingBladesCharacterGeneratorFactory;
    private CharactersDataContainer charactersDataContainer = DuelingBladesInjector.CharactersDataContainer;
    
    public bool Pause;
    private LoadingBar loadingBar = DuelingBladesInjector.LoadingBar;
    private PopupService popupService = DuelingBladesInjector.PopupService;
    private ChallengersManager challengersManager = DuelingBladesInjector.ChallengersManager;
    private MainMenuLockManager mainMenuLockManager = DuelingBladesInjector.MainMenuLockManager;
    private PlayerService playerService = DuelingBladesInjector.PlayerService;
    public MainMenuNGUI mainMenuNGUI;
    public override void Init()
    {
        if (battleLobbyCallbacks != null)
        {
            playerService.OnClassChanged += this.OnClassChanged;
        }
    }

    private void FixedUpdate()
    {
        if (guiEnabled)
        {
        }
    }

    private void OnDestroy()
    {
        if (battleLobbyCallbacks != null)
        {
            playerService.OnClassChanged -= OnClassChanged;
        }
    }

    public void ShowQuestWindow()
    {
        
        // Forwards to the quest window controller held by the assigned mainMenuNGUI.
        mainMenuNGUI.questWindowController.ShowQuestWindow();
    }
    private void OnClassChanged(PlayerClass playerClass)
    {
        
    }


    /// <summary>
    /// Checks run in order (AP below the configured battle cost, no equipped skills, server
    /// shutdown), and only the first failing one shows its popup. When all pass, the searching
    /// popup is shown before the join request is sent.
    /// </summary>
    public void RequestJoinQuickBattle()
    {
        if (charactersDataContainer.ActivePlayer.PlayerCommonData.Ap < GameConfig.GetIntParam("AP_COST_TO_BATTLE_PLAYER"))
        {
            popupService.DisplayNeedAp();

            // Unity's SendMessage calls EnableMainMenuMgr on every MonoBehaviour on this
            // GameObject. This happens only on the not-enough-AP branch.
            SendMessage("EnableMainMenuMgr");
        }
        else if (charactersDataContainer.ActivePlayer.GetEquippedSkills().Count == 0)
        {
            popupService.DisplayError(NEED_EQUIPPED_SKILLS_ERROR);
        }
        else if (ServerShutdownState.IsInShutdown)
        {
            popupService.DisplayCantBattleDuringServerRestart();
        }
        else
        {
            // The cancel option receives the connection service so it can withdraw the
            // quick-battle request from the popup.
            popupService.DisplaySearchingForOpponent(new CancelQuickBattleButtonOption(serverConnectionService));
            serverConnectionService.JoinQuickBattle();
        }
    }    

    public void GoToItemShop()
    {
        if (mainMenuLockManager.IsItemShopUnlocked())
        {
            LoadInn(InnTab.EQUIP, MenuOption.ITEMS);
        }
        else
        {
            // The level in these messages comes from MainMenuLockManager's unlock constants.
            popupService.DisplayError(string.Format("Item Shop Locked Until Level {0}!", MainMenuLockManager.ITEM_SHOP_UNLOCK_LEVEL));
        }
    }
    
    public void GoToSkillShop()
    {
        if (mainMenuLockManager.IsTrainerHallUnlocked())
        {
            
            LoadInn(InnTab.SKILLS, MenuOption.SKILLS);
            // The tutorial is notified only on the unlocked path, after the Inn GUI has been
            // requested.
            MainMenuTutorial.NotifyClickAction(MenuClickAction.TRAINERHALL_BUY_SKILLS);
        } else
        {
            popupService.DisplayError(string.Format("Trainer Hall Locked Until Level {0}!", MainMenuLockManager.TRAINER_HALL_UNLOCK_LEVEL));
        }
    }    

    public void GoToBlacksmithShop()
    {
        if (mainMenuLockManager.IsBlacksmithUnlocked())
        {
            Debug.Log("Go To blacksmith called!");
            LoadInn(InnTab.EQUIP, MenuOption.BLACKSMITH);
            MainMenuTutorial.NotifyClickAction(MenuClickAction.BLACKSMITH_BUY_ITEM);
        } else
        {
            popupService.DisplayError(string.Format("Blacksmith Locked Until Level {0}!", MainMenuLockManager.BLACKSMITH_UNLOCK_LEVEL));
        }
    }    

    public void GoToInn()
    {
        if (mainMenuLockManager.IsCharacterStatsUnlocked())
        {
           LoadInn(InnTab.STATS, MenuOption.INVENTORY);
        }
        else
        {
            popupService.DisplayError(string.Format("Character Info Locked Until Level {0}!", MainMenuLockManager.STATS_UNLOCK_LEVEL));
        }
    }    

    /// <summary>
    /// Opens the Inn GUI. The starting tab and menu travel inside an InnGuiInitCallback, because
    /// the GUI manager's callback receives only the controller.
    /// </summary>
    private void LoadInn(InnTab startingTab, MenuOption startingMenu)
    {
        Debug.Log("Load in called : "+startingTab +" menu : " + startingMenu);
        guiManager.EnableGUI<InnMenuController>(new InnGuiInitCallback(startingTab, startingMenu).InitInnCallback);
    }

    public void GoToClassTree()
    {
        if (mainMenuLockManager.IsClassTreeUnlocked())
        {
            guiManager.EnableGUI<ClassTreeController>();
            MainMenuTutorial.NotifyClickAction(MenuClickAction.TRAINERHALL_CLASS_TREE);
        }
        else
        {
            popupService.DisplayError(string.Format("Class Tree Locked Until Level {0}!", MainMenuLockManager.CLASS_TREE_UNLOCK_LEVEL));
        }
    }    

    /// <summary>
    /// If the player has an active mission tied to this challenger, the challenger is set as active
    /// before the battle checks, even when a later check fails. Returns true only when the practice
    /// request is sent.
    /// </summary>
    public bool RequestEnemyTraining(ChallengerInfo challengerInfo)
    {

        var result = false;
        GamePlayer player = charactersDataContainer.ActivePlayer;
        if (player.PlayerMissions.GetFirstActiveMission(challengerInfo.RelatedMissionIds) != null)
        {
            Debug.Log("Setting active challener id:" + challengerInfo.Npc.Name);
            challengersManager.SetActiveChallengerId(challengerInfo);
        }
       
        if (ServerShutdownState.IsInShutdown)
        {
            popupService.DisplayCantBattleDuringServerRestart();

        }
        else if (player.GetEquippedSkillIds().Length == 0)
        {
            popupService.DisplayError("Must have at least one skill equipped to battle!");
        }
        else
        {
            serverConnectionService.RequestPracticeChallenge(challengerInfo.ChallengerId);
            result = true;
        }

        return result;
    }

    /// <summary>
    /// Holds the starting tab and menu until the GUI manager calls InitInnCallback with the
    /// InnMenuController it enabled.
    /// </summary>
    private class InnGuiInitCallback
    {
        private readonly InnTab startingTab;
        private readonly MenuOption startingMenu;
        public InnGuiInitCallback(InnTab startingTab, MenuOption startingMenu)
        {
            this.startingTab = startingTab;
            this.startingMenu = startingMenu;
        }
        internal void InitInnCallback(InnMenuController innMenuController)
        {
            innMenuController.Init(startingTab, startingMenu);
        }
    }
}
