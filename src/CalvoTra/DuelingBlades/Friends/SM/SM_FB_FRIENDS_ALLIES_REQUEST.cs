using CalvoTra.DuelingBlades.Friends;
using CalvoTra.DuelingBlades.Injection;
using CalvoTra.UnityCommons.Network.Server;

namespace CalvoTra.Duelingblades.Friends.SM
{
	public class SM_FB_FRIENDS_ALLIES_REQUEST : ServerRequestImpl<SM_FB_FRIENDS_ALLIES>
	{
		private readonly FriendsManager friendsManager = DuelingBladesInjector.FriendsManager;

		/// <summary>
		/// Adds the received allies to the friends list; allies already held are kept as they are.
		/// </summary>
		protected override void run(SM_FB_FRIENDS_ALLIES serverPacket)
		{
			friendsManager.AddAllies(serverPacket.FbAllies);
		}
	}
}
