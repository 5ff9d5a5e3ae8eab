/*
 * Event hub for friend changes: each Received method raises its matching event only when it has
 * subscribers, so callers can fire it without checks. FriendsManager calls these after it updates
 * its list.
 */
namespace CalvoTra.Duelingblades.Friends
{
	public class FriendCallbacks
	{
		public event FbFriendStatusChanged OnFbFriendStatusChanged;
		public event FbFriendRegisteredToGame OnFbFriendRegisteredToGame;
		public event FriendsListChanged OnFriendsListChanged;

		public delegate void FbFriendStatusChanged(FbAlly ally);
		public delegate void FbFriendRegisteredToGame(FbAlly fbAlly);
		public delegate void FriendsListChanged();

		public void ReceivedFbFriendStatusChanged(FbAlly ally)
		{
			if(OnFbFriendStatusChanged != null)
			{
				OnFbFriendStatusChanged(ally);
			}
		}
		
		public void ReceivedFbFriendRegisteredToGame(FbAlly ally)
		{
			if(OnFbFriendRegisteredToGame != null)
			{
				OnFbFriendRegisteredToGame(ally);
			}
		}
		
		public void ReceivedFriendsListChanged()
		{
			if(OnFriendsListChanged != null)
			{
				OnFriendsListChanged();
			}
		}
	}
}
