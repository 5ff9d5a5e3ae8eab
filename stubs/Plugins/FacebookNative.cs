// Stand-in for the native Facebook plug-in (FacebookConnectPlugin) that the game's
// FacebookConnectPluginAndroid calls. Not the plug-in; only the members the game calls. There is
// no Facebook here: nobody is signed in, a login answers OnFacebookLoginError the next frame, as
// the native side answers with a message to the game's objects, and nothing is posted.
using System.Linq;
using UnityEngine;

public static class FacebookConnectPlugin
{
	private static string appId;
	private static string appNamespace;
	private static string[] openGraphActions = new string[0];

	/// <summary>
	/// Sets up the plug-in with the Facebook application, its namespace and open graph actions.
	/// </summary>
	public static void init(string applicationId, string applicationNamespace, string[] actions)
	{
		appId = applicationId;
		appNamespace = applicationNamespace;
		openGraphActions = actions;
	}

	public static bool isLoggedIn()
	{
		return false;
	}

	/// <summary>
	/// Asks Facebook for a login; the answer comes as a message the next frame. Here Facebook
	/// cannot be reached, so the answer is OnFacebookLoginError.
	/// </summary>
	public static void login()
	{
		Engine.RunOnMainThread(() => SendToGame("OnFacebookLoginError", "Facebook is not available"));
	}

	/// <summary>
	/// Asks for the signed in user's info; with nobody signed in no answer comes.
	/// </summary>
	public static void loadUserInfo()
	{
	}

	/// <summary>
	/// The signed in user's access token; null with nobody signed in.
	/// </summary>
	public static string getAccessToken()
	{
		return null;
	}

	/// <summary>
	/// The signed in user's id; 0 with nobody signed in.
	/// </summary>
	public static long getUserId()
	{
		return 0;
	}

	public static void postFeedMessage(string name, string feedId, string caption, string link, string picture)
	{
	}

	public static void showFriendsInviteDialog()
	{
	}

	public static void submitOpenGraphAction(string actionName, string objectUrl)
	{
	}

	/// <summary>
	/// Sends the message to every active object that has a receiver for it.
	/// </summary>
	private static void SendToGame(string methodName, string value)
	{
		foreach (GameObject go in GameObject.All().Where(g => g.activeInHierarchy).ToList())
		{
			go.SendMessage(methodName, value, SendMessageOptions.DontRequireReceiver);
		}
	}
}
