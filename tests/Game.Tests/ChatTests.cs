using CalvoTra.DuelingBlades.Injection;
using CalvoTra.Duelingblades.Chat;
using GameServer;
using UnityEngine;
using Xunit;

namespace Game.Tests
{
	/// <summary>
	/// The battle chat (BattleFieldChat), on a plain object as the battle scene would hold it; the
	/// world stays at the main menu.
	/// </summary>
	[Collection("World")]
	public class ChatTests
	{
		private readonly GameWorld world;

		public ChatTests(GameWorld world)
		{
			this.world = world;
		}

		/// <summary>
		/// One frame with this keyboard input: a key let go and the typed text.
		/// </summary>
		private static void Frame(KeyCode? keyUp, string typed)
		{
			if (keyUp.HasValue)
			{
				Input.keysUp.Add(keyUp.Value);
			}
			Input.inputString = typed;
			Engine.Step();
		}

		[Fact]
		public void ATypedLineGoesToTheBattlefieldAndComesBackInTheChat()
		{
			GameObject chatObject = new GameObject("BattleFieldChat");
			BattleFieldChat chat = chatObject.AddComponent<BattleFieldChat>();
			try
			{
				Frame(null, "");
				string before = chat.Message;
				Handlers.LastChatReceived = default;

				// Return opens the field; a blank line isn't sent and stays typed; the next line is
				// sent trimmed, on the battlefield's channel.
				Frame(KeyCode.Return, "");
				Frame(null, "   \n");
				Frame(null, "gg wp\n");
				string shown = "\n" + world.Server.Account.Name + ": gg wp";
				world.RunUntil(() => chat.Message.EndsWith(shown));

				Assert.Equal(ChatType.BATTLE_FIELD, Handlers.LastChatReceived.Key);
				Assert.Equal("gg wp", Handlers.LastChatReceived.Value);
				Assert.Equal(before + shown, chat.Message);
			}
			finally
			{
				Object.Destroy(chatObject);
				Engine.Step();
			}
		}

		[Fact]
		public void ALineFromTheRivalWhileTypingLeavesTheFieldOpenAndTheTypedLineIsSent()
		{
			GameObject chatObject = new GameObject("BattleFieldChat");
			BattleFieldChat chat = chatObject.AddComponent<BattleFieldChat>();
			try
			{
				Frame(null, "");
				Handlers.LastChatReceived = default;

				Frame(KeyCode.Return, "");
				Frame(null, "gl");
				DuelingBladesInjector.BattleRoomCallbacks.BroadcastChatMessage("Rival", "hi");
				Frame(null, " hf\n");
				world.RunUntil(() => chat.Message.EndsWith("\n" + world.Server.Account.Name + ": gl hf"));

				Assert.Equal("gl hf", Handlers.LastChatReceived.Value);
			}
			finally
			{
				Object.Destroy(chatObject);
				Engine.Step();
			}
		}

		[Fact]
		public void TheChatKeepsTheLast20Rows()
		{
			GameObject chatObject = new GameObject("BattleFieldChat");
			BattleFieldChat chat = chatObject.AddComponent<BattleFieldChat>();
			try
			{
				Engine.Step();
				for (int i = 1; i <= 25; i++)
				{
					DuelingBladesInjector.BattleRoomCallbacks.BroadcastChatMessage("Rival", "line " + i);
				}
				string[] rows = chat.Message.Split('\n');
				Assert.Equal(20, rows.Length);
				Assert.Equal("Rival: line 6", rows[0]);
				Assert.Equal("Rival: line 25", rows[19]);
			}
			finally
			{
				Object.Destroy(chatObject);
				Engine.Step();
			}
		}
	}
}
