using System;
using System.Collections.Generic;
using UnityEngine.SocialPlatforms;

namespace CalvoTra.DuelingBlades.Facebook
{
    /// <summary>
    /// The local player's Game Center login through the native Game Center plug-in, and the
    /// player's Game Center friends keyed by their Game Center id.
    /// </summary>
    public class GameCenterConnect
    {
        private readonly Dictionary<string, IUserProfile> friends = new Dictionary<string, IUserProfile>();

        /// <summary>
        /// The friends of the last successful LoadFriends; empty before.
        /// </summary>
        public Dictionary<string, IUserProfile> Friends
        {
            get
            {
                return friends;
            }
        }

        /// <summary>
        /// Signs the local player in; the callback tells whether the player is signed in.
        /// </summary>
        public void Login(Action<bool> onLoggedIn)
        {
            GameCenterPlugin.authenticateLocalPlayer(onLoggedIn);
        }

        /// <summary>
        /// The signed in player's Game Center id.
        /// </summary>
        public string GetUserID()
        {
            return GameCenterPlugin.getPlayerId();
        }

        /// <summary>
        /// The device's OpenUDID; a Game Center login sends it as its token.
        /// </summary>
        public string GetOpenUDID()
        {
            return GameCenterPlugin.getOpenUDID();
        }

        /// <summary>
        /// Loads the player's friends into Friends, then tells whether they were loaded. A failed
        /// load keeps the friends loaded before.
        /// </summary>
        public void LoadFriends(Action<bool> onLoaded)
        {
            GameCenterPlugin.loadFriends(success =>
            {
                if (success)
                {
                    friends.Clear();
                    foreach (IUserProfile friend in GameCenterPlugin.getFriends())
                    {
                        friends[friend.id] = friend;
                    }
                }
                onLoaded(success);
            });
        }
    }
}
