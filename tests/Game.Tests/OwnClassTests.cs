/*
 * Switches screens through the game's GUIManager and checks both sides: which controller is
 * enabled locally, and the GUI state the server records on the account. A subclass of the inn
 * controller counts its Init calls and does nothing else in them.
 */
using System.Collections.Generic;
using CalvoTra.DuelingBlades.BattleLobby;
using CalvoTra.DuelingBlades.GUIUtility;
using CalvoTra.DuelingBlades.Items.PacketData;
using CalvoTra.DuelingBlades.Player;
using CalvoTra.DuelingBlades.Player.PacketData;
using CalvoTra.DuelingBlades.Injection;
using UnityEngine;
using Xunit;

namespace Game.Tests
{
	/// <summary>
	/// The game's own classes that were missing, as the started game runs them.
	/// </summary>
	[Collection("World")]
	public class OwnClassTests
	{
		private readonly GameWorld world;

		public OwnClassTests(GameWorld world)
		{
			this.world = world;
		}

		/// <summary>
		/// The inn's controller without the inn scene's widgets, which aren't written.
		/// </summary>
		private class InnWithoutScene : InnMenuController
		{
			/// <summary>
			/// Counts Init calls; the test expects only one.
			/// </summary>
			public int Inits;

			public override void Init()
			{
				Inits++;
			}
		}

		[Fact]
		public void EnablingAGuiSwitchesScreensAndTellsTheServer()
		{
			GUIManager guiManager = GameObject.Find("GUIManager").GetComponent<GUIManager>();
			GUIStateService guiState = DuelingBladesInjector.GUIStateService;
			MainMenuGUIConnector mainMenu = Object.FindObjectOfType<MainMenuGUIConnector>();

			InnWithoutScene inn = null;
			// The callback receives the inn controller that was created.
			guiManager.EnableGUI<InnWithoutScene>(controller => inn = controller);
			world.RunUntil(() => world.Server.Account.GuiState == GUIType.Inn);
			Assert.Equal(GUIType.Inn, guiState.ActiveGUI);
			Assert.True(inn.EnabledGUI);
			Assert.False(mainMenu.EnabledGUI);

			guiManager.EnableGUI<MainMenuGUIConnector>();
			world.RunUntil(() => world.Server.Account.GuiState == GUIType.MainMenu);
			Assert.True(mainMenu.EnabledGUI);
			Assert.False(inn.EnabledGUI);
			// With true, the main menu stays enabled and Inits stays at 1.
			guiManager.EnableGUI<InnWithoutScene>(true);
			Assert.True(mainMenu.EnabledGUI);
			Assert.Equal(1, inn.Inits);
			// Returns to the main menu for later tests.
			guiManager.EnableGUI<MainMenuGUIConnector>();
		}
	}
}
