/*
 * Handles the Game Center friends server packet. For each received ally it looks up the profile in
 * gameCenterConnect.Friends by the ally's Game Center id, copies the profile image and user name
 * onto the ally, and then hands the whole list to FriendsManager.AddAllies. The same Friends
 * collection supplies the ids that CharactersDataContainer sends in CM_REQUEST_GAMECENTER_FRIENDS.
 */
using CalvoTra.DuelingBlades.Injection;
using CalvoTra.DuelingBlades.Network;
using CalvoTra.UnityCommons.Network;
using CalvoTra.UnityCommons.Network.Server;
using CalvoTra.UnityCommons.Network.Buffer;
using UnityEngine.SocialPlatforms;
using CalvoTra.DuelingBlades.Friends;
using CalvoTra.DuelingBlades.Facebook;

namespace CalvoTra.DuelingBlades.GameCenter.SM
{
    public class SM_GAMECENTER_FRIENDS_REQUEST : ServerRequestImpl<SM_GAMECENTER_FRIENDS>
    {
        private readonly FriendsManager friendsManager = DuelingBladesInjector.FriendsManager;
        private readonly GameCenterConnect gameCenterConnect = DuelingBladesInjector.GameCenterConnect;

        public SM_GAMECENTER_FRIENDS_REQUEST() { }

        protected override void run(SM_GAMECENTER_FRIENDS serverPacket)
        {
            foreach (GameCenter.PacketData.GameCenterAlly userInfo in serverPacket.GameCenterFriends)
            {
                IUserProfile friend = gameCenterConnect.Friends[userInfo.GameCenterId];
                userInfo.Picture = friend.image;
                userInfo.FriendInfo.Name = friend.userName;
            }

            friendsManager.AddAllies(serverPacket.GameCenterFriends);
        }
    }
}
