// Stand-in for the Unity engine's social platform API (UnityEngine.SocialPlatforms): a user's
// profile as a platform such as Game Center gives it. Not Unity; only the members the game calls.
namespace UnityEngine.SocialPlatforms
{
	public interface IUserProfile
	{
		string id { get; }
		string userName { get; }
		Texture2D image { get; }
	}
}
