// Stand-in for the native Game Center plug-in (GameCenterPlugin) that the game's
// GameCenterConnect calls. Not the plug-in; only the members the game calls. There is no Game
// Center here: the local player is not signed in (the answer comes the next frame, as the native
// side answers later), and there are no friends.
using System;
using System.Security.Cryptography;
using System.Text;
using UnityEngine;
using UnityEngine.SocialPlatforms;

public static class GameCenterPlugin
{
	/// <summary>
	/// Signs the local player in; the callback gets false, as nobody can sign in here.
	/// </summary>
	public static void authenticateLocalPlayer(Action<bool> onAuthenticated)
	{
		Engine.RunOnMainThread(() => onAuthenticated(false));
	}

	/// <summary>
	/// The signed in player's id; null with nobody signed in.
	/// </summary>
	public static string getPlayerId()
	{
		return null;
	}

	/// <summary>
	/// The device's OpenUDID: 40 hex digits that stay the same for this machine and user.
	/// </summary>
	public static string getOpenUDID()
	{
		using (SHA1 sha1 = SHA1.Create())
		{
			byte[] hash = sha1.ComputeHash(Encoding.UTF8.GetBytes(Environment.MachineName + "/" + Environment.UserName));
			return Convert.ToHexString(hash).ToLowerInvariant();
		}
	}

	/// <summary>
	/// Loads the signed in player's friends; the callback gets false with nobody signed in.
	/// </summary>
	public static void loadFriends(Action<bool> onLoaded)
	{
		Engine.RunOnMainThread(() => onLoaded(false));
	}

	/// <summary>
	/// The friends of the last successful load: none.
	/// </summary>
	public static IUserProfile[] getFriends()
	{
		return new IUserProfile[0];
	}
}
