using System.Collections;
using System.Collections.Generic;
using System.Reflection;
using CalvoTra.DuelingBlades.Injection;
using CalvoTra.DuelingBlades.Player;
using UnityEngine;
using Xunit;

namespace Game.Tests
{
	/// <summary>
	/// The building menu: MainMenuMgr's building popups route their action buttons by SendMessage
	/// into the main menu connector on the same object. The menu scene (the "MenuTop" object, the
	/// popup prefabs, the buildings' colliders) isn't written, so the manager is put beside the
	/// World's connector, switched off (no Start, Update or OnGUI), and driven where the popup's
	/// buttons call it.
	/// </summary>
	[Collection("World")]
	public class MainMenuMgrTests
	{
		private readonly GameWorld world;

		public MainMenuMgrTests(GameWorld world)
		{
			this.world = world;
		}

		[Fact]
		public void TheBuildingPopupsButtonsReachTheMainMenuConnector()
		{
			GameWorld.ClosePopups();
			MainMenuGUIConnector connector = Object.FindObjectOfType<MainMenuGUIConnector>();
			MainMenuMgr menu = connector.gameObject.AddComponent<MainMenuMgr>();
			menu.enabled = false;
			var exp = DuelingBladesInjector.CharactersDataContainer.ActivePlayer.PlayerCommonData.Exp;
			byte level = exp.Level;
			exp.SetLevel(1);
			try
			{
				// The inn's only button; the trainer hall's SEARCH_BATTLE button (1) and its other one.
				menu.MMenu_Inn_Open();
				Assert.True(menu.IsBattleButtonDisabled());
				menu.PopupWindow_ActionBtn_Callback(0);
				menu.MMenu_TrainerHall_Open();
				menu.PopupWindow_ActionBtn_Callback((int) MainMenu_PreBattleRoom_ActnBtn.SEARCH_BATTLE);
				menu.MMenu_TrainerHall_Open();
				menu.PopupWindow_ActionBtn_Callback((int) MainMenu_PreBattleRoom_ActnBtn.CREATE_ROOM);
				// Each press shuts the popup and frees the battle button.
				Assert.Equal((int) mainmenu_popup.NONE, menu.curr_prompt_open);
				Assert.False(menu.IsBattleButtonDisabled());

				// The pre-battle popup's CREATE_ROOM shuts it; the BattleRoom scene isn't loaded
				// from here, so the battle button stays free.
				string levelName = Application.loadedLevelName;
				menu.BattleOn();
				Assert.Equal((int) mainmenu_popup.PRE_BATTLE_ROOM, menu.curr_prompt_open);
				menu.PopupWindow_ActionBtn_Callback((int) MainMenu_PreBattleRoom_ActnBtn.CREATE_ROOM);
				Assert.Equal((int) mainmenu_popup.NONE, menu.curr_prompt_open);
				Assert.False(menu.IsBattleButtonDisabled());
				Assert.Equal(levelName, Application.loadedLevelName);
			}
			finally
			{
				exp.SetLevel(level);
				Object.Destroy(menu);
			}
			List<List<string>> popups = GameWorld.ClosePopups();
			Assert.Equal(3, popups.Count);
			Assert.Contains("Character Info Locked Until Level 4!", popups[0]);
			Assert.Contains("Class Tree Locked Until Level 2!", popups[1]);
			Assert.Contains("Trainer Hall Locked Until Level 2!", popups[2]);
			Assert.True(connector.EnabledGUI);
			Assert.Equal(CalvoTra.DuelingBlades.GUIUtility.GUIType.MainMenu, world.Server.Account.GuiState);
		}

	}
}
