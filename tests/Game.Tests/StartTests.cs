/*
 * Runs the built example program as a child process for each game start and checks its standard
 * output for the steps it logs. Run starts Example.dll with the given arguments, collects both
 * output streams, asserts the exit code and returns standard output for the substring checks.
 */
using System.Diagnostics;
using System.IO;
using Xunit;

namespace Game.Tests
{
	/// <summary>
	/// Each start of the game, run by the example (Unity's part) against the stand-in server in
	/// its process, as `dotnet run --project example -- START` runs it.
	/// </summary>
	public class StartTests
	{
		/// <summary>
		/// xUnit creates a new instance for each test, so GameWorld.NewDevice runs before every
		/// one.
		/// </summary>
		public StartTests()
		{
			GameWorld.NewDevice();
		}

		private static string Run(string arguments, int expectedExitCode)
		{
			ProcessStartInfo info = new ProcessStartInfo("dotnet", "Example.dll " + arguments)
			{
				WorkingDirectory = System.AppContext.BaseDirectory,
				RedirectStandardOutput = true,
				RedirectStandardError = true,
			};
			using (Process process = Process.Start(info))
			{
				string error = null;
				// Standard error is read asynchronously while standard output is read to its end,
				// because reading both pipes one after the other can block once the unread pipe
				// fills.
				process.ErrorDataReceived += (sender, e) => error += e.Data;
				process.BeginErrorReadLine();
				string output = process.StandardOutput.ReadToEnd();
				process.WaitForExit();
				Assert.True(expectedExitCode == process.ExitCode, output + error);
				return output;
			}
		}

		[Theory]
		[InlineData("web")]
		[InlineData("web --kongregate")]
		[InlineData("mobile")]
		[InlineData("dev")]
		public void EachStartReachesTheMainMenuWithTheServersCharacter(string start)
		{
			string output = Run(start + " --with-character --name Aria", 0);

			Assert.Contains("[example] Authorised (SM_CONNECTION_STATE 1)", output);
			Assert.Contains("[example] Character loaded (SM_LOAD_CHARACTER_RESPONSE): Aria, level 1", output);
			Assert.Contains("[example] First screen: MainMenu (character Aria, level 1)", output);
		}

		[Fact]
		public void ANewAccountGoesToCharacterCreation()
		{
			// Without --with-character the run exits with code 1 at character creation.
			string output = Run("dev", 1);

			Assert.Contains("character creation tasks started", output);
			Assert.DoesNotContain("Character loaded", output);
		}

		[Fact]
		public void AWrongTokenIsRefusedAndBlocksReconnection()
		{
			string output = Run("web --with-character --token WRONG", 1);

			Assert.Contains("response - AUTH_FAILED", output);
			Assert.Contains("reconnection blocked", output);
			// Splitting gives one more piece than there are occurrences, so this checks the auth
			// packet was sent exactly once.
			Assert.Equal(1, output.Split("< CM_AUTH_ENCRYPTED").Length - 1);
		}

		[Fact]
		public void ALostLinkReconnectsAndTheConnectionStateRestoresTheMainMenu()
		{
			string output = Run("web --with-character --drop-link", 0);

			// Only text after the drop line is checked; if that line is missing, IndexOf returns
			// -1 and Substring throws.
			string afterDrop = output.Substring(output.IndexOf("The server drops the link"));
			Assert.Contains("Received connection state: 2", afterDrop);
			Assert.Contains("[example] Link restored: MainMenu (character Hero)", afterDrop);
		}
	}
}
