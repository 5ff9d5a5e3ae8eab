using System.Collections.Generic;
using System.Linq;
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
			Assert.True(Program.Start(new[] { "web", "--with-character" }));
		}

		public GameServer.StandInServer Server { get { return Program.Server; } }

		/// <summary>
		/// Runs frames until the condition holds (at most 10 s).
		/// </summary>
		public void RunUntil(System.Func<bool> condition)
		{
			Assert.True(Engine.RunUntil(condition, 10));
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
