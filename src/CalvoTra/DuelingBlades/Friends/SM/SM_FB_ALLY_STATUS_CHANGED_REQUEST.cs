using CalvoTra.DuelingBlades.Friends;
using CalvoTra.DuelingBlades.Injection;
using CalvoTra.UnityCommons.Network.Server;

namespace CalvoTra.Duelingblades.Friends.SM
{
	public class SM_FB_ALLY_STATUS_CHANGED_REQUEST : ServerRequestImpl<SM_FB_ALLY_STATUS_CHANGED>
	{
		private readonly FriendsManager friendsManager = DuelingBladesInjector.FriendsManager;

		/// <summary>
		/// Updates the ally in place, or adds it when it is new to the list.
		/// </summary>
		protected override void run(SM_FB_ALLY_STATUS_CHANGED serverPacket)
		{
			friendsManager.fbAllyChangedStatus(serverPacket.fbAlly);
		}
	}
}
