using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using UnityEngine;
using Xunit;
using Xunit.Abstractions;
using Xunit.Sdk;

[assembly: TestCollectionOrderer("Game.Tests.ByName", "Game.Tests")]

namespace Game.Tests
{
	/// <summary>
	/// One started game for the tests of the "World" collection: the example's web start, in this
	/// process, with a character, at the main menu. The game's injector and engine are static, so
	/// it starts once per process.
	/// </summary>
	public class GameWorld
	{
		public GameWorld()
		{
			NewDevice();
			Assert.True(Program.Start(new[] { "web", "--with-character" }));
		}

		/// <summary>
		/// Clears the example's device (asset cache and PlayerPrefs), so that no PlayerPrefs kept by
		/// an earlier run bear on this one; the start lays the device out again.
		/// </summary>
		public static void NewDevice()
		{
			string device = System.IO.Path.Combine(System.IO.Path.GetTempPath(), "example-device");
			if (System.IO.Directory.Exists(device))
			{
				System.IO.Directory.Delete(device, true);
			}
		}

		public GameServer.StandInServer Server { get { return Program.Server; } }

		/// <summary>
		/// Runs frames until the condition holds (at most 10 s).
		/// </summary>
		public void RunUntil(System.Func<bool> condition)
		{
			Assert.True(Engine.RunUntil(condition, 10));
		}

		/// <summary>
		/// The texts the shown popup (the web start's PopupWindowUnityGUI) lays out, group by group.
		/// </summary>
		public static List<string> PopupMessages()
		{
			PopupWindowUnityGUI gui = GameObject.Find("_GameContainerGUI").GetComponent<PopupWindowUnityGUI>();
			IDictionary groups = (IDictionary) typeof(PopupWindowUnityGUI).GetField("popupGuiMessagesList", BindingFlags.NonPublic | BindingFlags.Instance).GetValue(gui);
			return groups.Keys.Cast<int>().OrderBy(key => key)
				.SelectMany(key => (List<string>) groups[key].GetType().GetField("messages").GetValue(groups[key])).ToList();
		}

		/// <summary>
		/// Closes the popups shown and queued, returning the messages of each in order.
		/// </summary>
		public static List<List<string>> ClosePopups()
		{
			List<List<string>> shown = new List<List<string>>();
			for (int i = 0; i < 20 && CalvoTra.DuelingBlades.Injection.DuelingBladesInjector.PopupService.IsDisplayingPopup(); i++)
			{
				shown.Add(PopupMessages());
				CalvoTra.DuelingBlades.Injection.DuelingBladesInjector.PopupService.CloseDisplayedPopup();
			}
			return shown;
		}
	}

	[CollectionDefinition("World")]
	public class WorldCollection : ICollectionFixture<GameWorld>
	{
	}

	/// <summary>
	/// Collections run by name, so the started world ("World") comes after the starts, which run
	/// the example in processes of their own on the same port.
	/// </summary>
	public class ByName : ITestCollectionOrderer
	{
		public IEnumerable<ITestCollection> OrderTestCollections(IEnumerable<ITestCollection> testCollections)
		{
			return testCollections.OrderBy(collection => collection.DisplayName == "World");
		}
	}
}
