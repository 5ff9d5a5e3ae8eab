/*
 * Holds the player's allies and non-ally friends in memory and merges incoming ally data by
 * PlayerId. It keeps allies sorted online-first, then by level, highest first. AddAllies and
 * fbAllyChangedStatus both end by re-sorting and raising the list-changed callback, so listeners
 * see the sorted order. The public friendCallbacks and notificationService fields must be set
 * before those methods run.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using CalvoTra.Duelingblades.Friends;
using CalvoTra.DuelingBlades.Notifications;
using CalvoTra.DuelingBlades.Player.PacketData;
using UnityEngine;
using Random = System.Random;

namespace CalvoTra.DuelingBlades.Friends
{
	public class FriendsManager
	{
		/// <summary>
		/// Limit on allies still inside their gift delay; CanGiftAllies turns false once this many
		/// are blocked.
		/// </summary>
		private const int MAX_GIVE_AP_COUNT = 25;
		
		public FriendCallbacks friendCallbacks;
		public NotificationService notificationService;
		private Random rnd = new Random();

		private List<FbAlly> fbAllies = new List<FbAlly>();
		private List<FbFriend> nonAllyFriends = new List<FbFriend>();

		/// <summary>
		/// Returns the live list, not a copy, so callers see later sorts and additions.
		/// </summary>
		public List<FbAlly> GetAllies()
		{
			return fbAllies;
		}

		public FbAlly GetAllyByOid(PlayerId playerId)
		{
			FbAlly ally = null;
			foreach(FbAlly candidate in fbAllies)
			{
				// Linear scan by PlayerId; returns null when no ally matches.
				if(candidate.FriendInfo.PlayerId.Equals(playerId))
				{
					ally = candidate;
					break;
				}
			}
			return ally;
		}

		public List<FbFriend> GetNonAllyFriends()
		{
			return nonAllyFriends;
		}

		internal FbFriend GetRandomFriend()
		{
			if(nonAllyFriends.Count > 0)
			{
				// Random.Next(n) yields 0 to n-1, so the index is always in range; an empty list
				// returns null.
				return nonAllyFriends[rnd.Next(nonAllyFriends.Count)];
			}
			return null;
		}

	
		internal void AddAllies(FbAlly[] newFbAllies)
		{
			Debug.Log("FB ALLIES RECEIVED COUNT: " + newFbAllies.Length);
			foreach(FbAlly fbAlly in newFbAllies)
			{
				// Duplicates are found by PlayerId, both among existing allies and among entries
				// added earlier from this same array; the incoming duplicate is dropped, not
				// merged.
				bool fbFriendAlreadyInList = fbAllies.Any(a => a.FriendInfo.PlayerId.Equals(fbAlly.FriendInfo.PlayerId));
				if(fbFriendAlreadyInList)
				{
					Debug.Log("FriendsManager#AddAllies Already exists in in list! SKipping: " + fbAlly);
					continue;
				}
				fbAllies.Add(fbAlly);
			}
			sortFbAllies();
			friendCallbacks.ReceivedFriendsListChanged();
		}
	
		internal void fbAllyChangedStatus(FbAlly changedFbAlly)
		{
			bool allyAlreadyInList = false;
			foreach(FbAlly ally in fbAllies)
			{
				if(ally.FriendInfo.PlayerId.Equals(changedFbAlly.FriendInfo.PlayerId))
				{
					// A known ally is updated in place, keeping its object identity, and only the
					// status-changed callback fires for it.
					ally.CopyFrom(changedFbAlly);
					allyAlreadyInList = true;
					friendCallbacks.ReceivedFbFriendStatusChanged(ally);
					break;
				}
			}
			string nameOfChangedFriend = changedFbAlly.FriendInfo.Name;
			if(!allyAlreadyInList)
			{
				// An unknown ally is appended as the incoming object and reported as newly
				// registered to the game.
				fbAllies.Add(changedFbAlly);
				friendCallbacks.ReceivedFbFriendRegisteredToGame(changedFbAlly);
			}

			// Online and new gives the started-playing notification, online and known gives the
			// logged-in one, and offline gives none.
			if(changedFbAlly.Online)
			{
				if(!allyAlreadyInList)
				{
					notificationService.FireNotification(new NotificationRequest(NotificationIds.YOUR_FRIEND_JUST_STARTED_PLAYING_DB, nameOfChangedFriend));
				}
				else
				{
					notificationService.FireNotification(new NotificationRequest(NotificationIds.YOUR_ALLY_JUST_LOGGED_IN, nameOfChangedFriend));
				}
			}
			sortFbAllies();
			friendCallbacks.ReceivedFriendsListChanged();
		}

		private void sortFbAllies()
		{
			// Online allies sort before offline ones, then higher Level comes first; for example,
			// an offline level 30 ally sorts after an online level 5 one. List.Sort is not stable,
			// so equal entries may swap.
			fbAllies.Sort((FbAlly ally1, FbAlly ally2)=>
			              {
				if(ally1.Online != ally2.Online)
				{
					if(ally1.Online && !ally2.Online)
						return -1;
					else if(!ally1.Online && ally2.Online)
						return 1;
				}
				return ally2.Level.CompareTo(ally1.Level);
			});
		}

		public bool CanGiftAllies()
		{
			int cantGiftCount = 0;
			foreach(FbAlly ally in fbAllies)
			{
				// Counts allies whose gift delay has not passed; 25 blocked allies make the result
				// false, 24 keep it true.
				if(!ally.CanGiveAP()) cantGiftCount++;
			}
			return cantGiftCount < MAX_GIVE_AP_COUNT;
		}
	}
}
