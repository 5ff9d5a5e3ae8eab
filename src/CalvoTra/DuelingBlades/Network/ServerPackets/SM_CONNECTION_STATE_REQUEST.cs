/*
 * Reacts to the server's SM_CONNECTION_STATE packet by switching on its numeric state id and
 * bringing the client's scene and screens into line. State 1 fires the authorized callback and
 * requests the character template. States 2, 3 and 4 queue a battle room scene load when the
 * active player has no spawned game object; otherwise states 2 and 3 adjust the current screen or
 * lobby state. The two small task classes at the end run after loading finishes: one switches to
 * the main menu GUI, the other sends the lobby join request. Any other id is only logged.
 */
using System.Collections.Generic;
using CalvoTra.DuelingBlades.BattleLobby;
using CalvoTra.DuelingBlades.BattleLobby.CM;
using CalvoTra.DuelingBlades.BattleRoom;
using CalvoTra.DuelingBlades.GUIUtility;
using CalvoTra.DuelingBlades.Injection;
using CalvoTra.DuelingBlades.LoadLevelUtility;
using CalvoTra.DuelingBlades.MainMenu;
using CalvoTra.DuelingBlades.Player.Animation;
using CalvoTra.DuelingBlades.Popup_Window;
using CalvoTra.DuelingBlades.StartupPage;
using CalvoTra.DuelingBlades.StartupPage.CM;
using CalvoTra.UnityCommons.Network.Server;
using CalvoTra.UnityCommons.Util.Loading;

using UnityEngine;
using CalvoTra.Duelingblades.Network;

namespace CalvoTra.Duelingblades.Network.ServerPackets
{
    public class SM_CONNECTION_STATE_REQUEST : ServerRequestImpl<SM_CONNECTION_STATE>
    {
        /// <summary>
        /// All collaborators are taken from the injector when the handler is constructed, and run
        /// dereferences them without null checks.
        /// </summary>
        readonly ServerConnectionCallbacks serverConnectionCallbacks = DuelingBladesInjector.ServerConnectionCallbacks;
        BattleField battleField = DuelingBladesInjector.BattleField;

        readonly ILoadingTaskUtil loadingTaskUtil = DuelingBladesInjector.ILoadingTaskUtil;
        readonly ILoadLevelUtil loadLevelUtil = DuelingBladesInjector.ILoadLevelUtil;
        readonly PopupService popupService = DuelingBladesInjector.PopupService;
        readonly DuelingBladesCharacterGeneratorFactory characterGeneratorFactory = DuelingBladesInjector.DuelingBladesCharacterGeneratorFactory;
        readonly CharactersDataContainer charactersDataContainer = DuelingBladesInjector.CharactersDataContainer;
        readonly AnimationLoader animationLoader = DuelingBladesInjector.AnimationLoader;
        readonly BattleLobbyRoom battleLobbyRoom = DuelingBladesInjector.BattleLobbyRoom;
        private BattleRoomCallbacks battleRoomCallbacks = DuelingBladesInjector.BattleRoomCallbacks;
        readonly GUIStateService guiStateService = DuelingBladesInjector.GUIStateService;

        protected override void run(SM_CONNECTION_STATE serverPacket)
        {
            Debug.Log("Received connection state: " + serverPacket.connectionStateId);
            switch (serverPacket.connectionStateId)
            {
                // The template request carries true only when ActivePlayer is null and false when
                // a player is already held. Subscribers to the authorized event are notified
                // before that packet is sent.
                case 1:
                    {
                        this.serverConnectionCallbacks.BroadcastAuthorizedToServer();
                        serverPacket.Connection.SendPacket(new CM_LOAD_CHARACTER_TEMPLATE(this.charactersDataContainer.ActivePlayer == null));
                        break;
                    }
                // States 2 to 4 read ActivePlayer.CreatureGameObject directly, so they require a
                // non-null ActivePlayer; a null player throws here.
                case 2:
                    {
                        if (this.charactersDataContainer.ActivePlayer.CreatureGameObject == null)
                        {
                            // Tasks are handed over in this order: scene visibility, spawning the
                            // active player, loading its common animations, and EnableGuiTask
                            // last, whose work sits in its post-loading method.
                            List<ILoadingTask> tasks = new List<ILoadingTask>();
                            tasks.Add(new SceneLoaderVisibilityTask(DuelingBladesLevel.BattleRoom));
                            tasks.Add(new SpawnInnPlayerTask(characterGeneratorFactory, this.charactersDataContainer.ActivePlayer));
                            tasks.Add(new LoadCommonAnimations(animationLoader, this.charactersDataContainer.ActivePlayer));
                            tasks.Add(new EnableGuiTask());

                            loadingTaskUtil.ExecuteLoadingTasks(tasks.ToArray());
                        }
                        else if (this.guiStateService.ActiveGUI == GUIType.CharacterCreation)
                        {
                            // Coming from character creation, only the GUI changes; lobby and
                            // player state are left as they are.
                            GameObject.Find("GUIManager").GetComponent<GUIManager>().EnableGUI<MainMenuGUIConnector>(false);
                        }
                        else if (this.guiStateService.ActiveGUI == GUIType.Lobby)
                        {
                            // Leaving the lobby clears the lobby flag and info and destroys loaded
                            // players before the main menu GUI is enabled.
                            this.battleLobbyRoom.IsInLobby = false;
                            this.battleLobbyRoom.ClearBattleLobbyInfo();
                            this.charactersDataContainer.DestroyLoadedPlayers();
                            GameObject.Find("GUIManager").GetComponent<GUIManager>().EnableGUI<MainMenuGUIConnector>(false);
                        }
                        else if (this.guiStateService.ActiveGUI == GUIType.Battle)
                        {
                            // Cleanup runs only once the battlefield has finished initializing. An
                            // open clash is force-ended first, then lobby and player state are
                            // cleared and battle events are cleaned up. This branch enables no
                            // GUI, and an active GUI other than these three leads to no action at
                            // all.
                            if (this.battleField.BattleFieldInitialized)
                            {
                                if (MiniGameStarter.IsClashInProgress)
                                {
                                    this.battleRoomCallbacks.ForceEndClash();
                                }
                                this.battleLobbyRoom.IsInLobby = false;
                                this.battleLobbyRoom.ClearBattleLobbyInfo();
                                this.charactersDataContainer.DestroyLoadedPlayers();
                                GlobalEventManager.CleanAfterBattle();
                            }
                        }

                        break;
                    }
                // Without a spawned player, the scene load ends with JoinLobbyTask, so the join
                // request is sent only after loading. With a spawned player, any displayed popup
                // is closed and the join request goes out at once.
                case 3:
                    {
                        if (this.charactersDataContainer.ActivePlayer.CreatureGameObject == null)
                        {
                            List<ILoadingTask> tasks = new List<ILoadingTask>();
                            tasks.Add(new SceneLoaderVisibilityTask(DuelingBladesLevel.BattleRoom));
                            tasks.Add(new SpawnInnPlayerTask(characterGeneratorFactory, this.charactersDataContainer.ActivePlayer));
                            tasks.Add(new LoadCommonAnimations(animationLoader, this.charactersDataContainer.ActivePlayer));
                            tasks.Add(new JoinLobbyTask(serverPacket.Connection));

                            loadingTaskUtil.ExecuteLoadingTasks(tasks.ToArray());
                        }
                        else
                        {
                            this.popupService.CloseDisplayedPopup();
                            serverPacket.Connection.SendPacket(new CM_JOIN_LOBBY_TEMPLATE());
                        }
                        break;
                    }
                // State 4 only loads the scene when the player is not spawned, with no final GUI
                // or lobby task; with a spawned player it does nothing.
                case 4:
                    {
                        if (this.charactersDataContainer.ActivePlayer.CreatureGameObject == null)
                        {
                            List<ILoadingTask> tasks = new List<ILoadingTask>();
                            tasks.Add(new SceneLoaderVisibilityTask(DuelingBladesLevel.BattleRoom));
                            tasks.Add(new SpawnInnPlayerTask(characterGeneratorFactory, this.charactersDataContainer.ActivePlayer));
                            tasks.Add(new LoadCommonAnimations(animationLoader, this.charactersDataContainer.ActivePlayer));

                            loadingTaskUtil.ExecuteLoadingTasks(tasks.ToArray());
                        }
                        break;
                    }
            }
        }
    }

    /// <summary>
    /// A post-loading step that finds the GUIManager object by name and enables the main menu
    /// connector with false, the same call state 2 makes directly.
    /// </summary>
    class EnableGuiTask : ILoadingTask, IPostLoadingTask
    {
        public void StartPostLoadingTask()
        {
            GameObject.Find("GUIManager").GetComponent<GUIManager>().EnableGUI<MainMenuGUIConnector>(false);
        }
    }

    /// <summary>
    /// Keeps the packet's connection so the lobby join can be sent once loading completes, after
    /// run has already returned.
    /// </summary>
    class JoinLobbyTask : ILoadingTask, IPostLoadingTask
    {
        public readonly UnityCommons.Network.IConnection Connection;

        public JoinLobbyTask(UnityCommons.Network.IConnection connection)
        {
            this.Connection = connection;
        }

        public void StartPostLoadingTask()
        {
            Connection.SendPacket(new CM_JOIN_LOBBY_TEMPLATE());
        }
    }

}
