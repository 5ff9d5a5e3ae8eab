/*
 * Feeds the main menu's bottom GUI with foe, friend and battle-stat data, and turns its clicks
 * into server requests. Foes and Friends build entry arrays from the injected managers on first
 * read. They keep those arrays until the mission-cache or friends-list events clear them. When
 * player data or the friends manager is missing, the inspector-set test entries and stats are
 * returned instead. Start subscribes the cache-clearing handlers and OnDestroy removes the same
 * ones. Friend entries start their picture download while they are built, so rebuilding Friends
 * downloads every picture again.
 */
using UnityEngine;
using System.Collections.Generic;
using CalvoTra.DuelingBlades.Challengers;
using CalvoTra.DuelingBlades.Injection;
using CalvoTra.DuelingBlades.Friends;
using CalvoTra.Duelingblades.Friends;
using CalvoTra.Duelingblades.Network;
using CalvoTra.DuelingBlades.Missions;
using CalvoTra.DuelingBlades.Facebook;
using CalvoTra.UnityCommons.Util.Loading;
using CalvoTra.DuelingBlades.Popup_Window;
using CalvoTra.DuelingBlades.LoadLevelUtility;
using CalvoTra.DuelingBlades.Shutdown;
using CalvoTra.UnityCommons.Util;

public class MainMenuBottomGUIConnector : MonoBehaviour {

	/// <summary>
	/// Seconds that GetRandomFriendToInvite keeps returning the same friend before it draws a new
	/// one.
	/// </summary>
	public float randomInviteTimeInterval = 3;
	/// <summary>
	/// Returned by Friends only while friendsManager is null.
	/// </summary>
	public TestFriendEntry[] TestFriends;
	/// <summary>
	/// Returned by Foes only while there is no data container or no active player.
	/// </summary>
	public TestFoeEntry[] TestFoes;
	/// <summary>
	/// Wins and battle counts reported while there is no data container or no active player.
	/// </summary>
	public TestBattleStatsGroup testBattleStats;

	[System.Serializable]
	public class TestBattleStatsGroup {
		public int battles;
		public int wins;
	}
	
	/// <summary>
	/// Array built by Foes; null means it is rebuilt on the next read, and UpdateFoesCache sets it
	/// back to null.
	/// </summary>
	FoeEntry[] foes;
	FriendFoeEntry[] friends;
	MainMenuBottomGUI gui;
	float lastRandomInviteTime;
	/// <summary>
	/// Returned again by GetRandomFriendToInvite until the interval passes; it starts as null.
	/// </summary>
	InviteFriendEntry lastFriendEntryToInvite;
	
	/// <summary>
	/// These services are taken from the injector when the component is created, and the null
	/// checks below treat a missing service as a test setup.
	/// </summary>
	ChallengersManager challengersManager = DuelingBladesInjector.ChallengersManager;
	FriendsManager friendsManager = DuelingBladesInjector.FriendsManager;
	CharactersDataContainer charactersDataContainer = DuelingBladesInjector.CharactersDataContainer;
	IServerConnectionService connectionService = DuelingBladesInjector.IServerConnectionService;
	MissionService missionService = DuelingBladesInjector.MissionService;
	FriendCallbacks friendCallbacks = DuelingBladesInjector.FriendCallbacks;
	ImageDownloader imageDownloader = DuelingBladesInjector.ImageDownloader;
	PlatformService platformService = DuelingBladesInjector.PlatformService;
	LoadingBar loadingBar = DuelingBladesInjector.LoadingBar;
	ILoadLevelUtil loadLevelUtil = DuelingBladesInjector.ILoadLevelUtil;
	PopupService popupService = DuelingBladesInjector.PopupService;
	
	public FriendFoeEntry[] Foes {
		get {
			if(charactersDataContainer == null || charactersDataContainer.ActivePlayer == null) {
				return TestFoes;
			}
			
			// Entries follow the dictionary's value order: with 3 challengers the array holds 3
			// FoeEntry items, and with none it is empty but still kept.
			if(foes == null) {
				int i = 0;
				Dictionary<byte, ChallengerInfo> foeInfo = challengersManager.GetChallengers();
				foes = new FoeEntry[foeInfo.Count];
				
				foreach(ChallengerInfo info in foeInfo.Values) {
					FoeEntry entry = new FoeEntry(info);
					foes[i] = entry;
					i++;
				}
			}
			return foes;
		}
	}

	public FriendFoeEntry[] Friends {
		get {
			if(friendsManager == null) {
				return TestFriends;
			}
			if (friends == null) {
				List<FbAlly> ally = friendsManager.GetAllies();
				List<FbFriend> notAlly = friendsManager.GetNonAllyFriends();
				// Allies fill the first slots and non-ally friends the rest, so with 2 allies and
				// 3 others, indices 0-1 are AllyEntry and 2-4 are InviteFriendEntry.
				friends = new FriendFoeEntry[ally.Count + notAlly.Count];
				int i = 0;
				
				foreach(FbAlly fbFr in ally) {
					friends[i] = new AllyEntry(fbFr, this);
					i++;
				}
				foreach(FbFriend fbFr in notAlly) {
					friends[i] = new InviteFriendEntry(fbFr, this);
					i++;
				}
			}
			
			return friends;
		}
	}

	public int NumberOfWins {
		get {
			if(charactersDataContainer == null || charactersDataContainer.ActivePlayer == null) {
				return testBattleStats.wins;
			}
			return charactersDataContainer.ActivePlayer.BattleStats.Wins;
		}
	}

	public int NumberOfBattles {
		get {
			if(charactersDataContainer == null || charactersDataContainer.ActivePlayer == null) {
				return testBattleStats.battles;
			}
			return charactersDataContainer.ActivePlayer.BattleStats.Battles;
			
		}
	}

	void Start() {
		gui = GetComponent<MainMenuBottomGUI>();
		
		// Both subscriptions depend on friendCallbacks alone, and OnDestroy tests the same
		// condition so it removes exactly what was added here.
		if(friendCallbacks != null) {
			missionService.OnUpdateMissionCacheEvent += UpdateFoesCache;
			friendCallbacks.OnFriendsListChanged += OnFriendsListChanged;
		}
	}
	
	void OnDestroy() {
		if(friendCallbacks != null) {
			missionService.OnUpdateMissionCacheEvent -= UpdateFoesCache;
			friendCallbacks.OnFriendsListChanged -= OnFriendsListChanged;
		}
	}
	
	void OnFriendsListChanged () {
		friends = null;
		// The GUI is told to drop its own copy so that it reads Friends again; UpdateFoesCache
		// makes no such call for foes.
		gui.invalidateCache ();
	}
	
	void UpdateFoesCache() {
		Debug.Log("Cache was updated for foes!");
		foes = null;
	}
	
	internal FriendFoeEntry GetRandomFriendToInvite() {
		if(friendsManager != null) {
			float now = Time.time;
			// With an interval of 3 and a last pick at 10.0, a call at 12.5 returns the old entry
			// and a call at 13.1 draws a new one; because the last pick starts at 0, calls before
			// 3 seconds return null.
			if(lastRandomInviteTime + randomInviteTimeInterval < now) {
				lastRandomInviteTime = now;
				FbFriend nextFriend = friendsManager.GetRandomFriend();
				// The timestamp has already moved forward, so a null draw still blocks new draws
				// for the interval, and the previous entry stays stored.
				if(nextFriend == null) {
					return null;
				}
				lastFriendEntryToInvite = new InviteFriendEntry(nextFriend, this);
			}
		}
		
		return lastFriendEntryToInvite;
	}
	
	public void FriendFoeClicked(FriendFoeEntry entry) {
		// Ally entries open the detail window and InvitePlayerFriendEntry entries open the
		// platform invite dialog, while other friend entries do nothing; foe entries always open
		// the window.
		if(entry.IsFriend) {
			if(entry is AllyEntry) {
				this.gui.DisplayFriendFoeWindow(entry);
			} else if(entry is InvitePlayerFriendEntry) {
				platformService.ShowPlayerInviteDialog();
			}
		} else {
			this.gui.DisplayFriendFoeWindow(entry);
		}
	}
	
	internal void FightRequested(FriendFoeEntry foeEntryToFight) {
		// Any entry that is not a FoeEntry is ignored.
		FoeEntry foeEntry = foeEntryToFight as FoeEntry;
		if(foeEntry != null) {
			DuelingBladesLevel level = DuelingBladesLevelParser.Parse (Application.loadedLevelName);
			
			// The challenger is marked active only when one of its related missions is active for
			// the player; the challenge request is sent either way unless the server is shutting
			// down.
			if(charactersDataContainer.ActivePlayer.PlayerMissions.GetFirstActiveMission(foeEntry.ci.RelatedMissionIds) != null) {
				Debug.Log("Setting active challener id:" + foeEntry.ci.Npc.Name);
				challengersManager.SetActiveChallengerId(foeEntry.ci);
			}
			
			if(ServerShutdownState.IsInShutdown) {
				popupService.DisplayCantBattleDuringServerRestart ();
			} else {
				connectionService.RequestChallenge(foeEntry.ci.ChallengerId);
			}
		}
	}
	
	internal void GiveAp(AllyEntry ally) {
		// The gift time is stamped on the ally locally before the request is sent.
		ally.fbAlly.TimeOfLastApGiftInMs = DateUtil.ServerTime.GetServerTime ();
		connectionService.GiveAp(ally.fbAlly.FriendInfo.PlayerId);
	}
	
	internal void RequestDuelWithFriend(AllyEntry ally) {
		connectionService.RequestAllyDuel(ally.fbAlly.FriendInfo.PlayerId);
	}

	private void DownloadPicture (FriendEntry friendEntry)
	{
		// The image goes into the entry's IconWrapper, which its Icon property reads.
		imageDownloader.DownloadImage(friendEntry.fbFriend.PictureURL, friendEntry.IconWrapper);
	}
	
	/// <summary>
	/// Read-only view of a ChallengerInfo: every property reads through to it, and setting Locked
	/// throws.
	/// </summary>
	public class FoeEntry : FriendFoeEntry {
		public ChallengerInfo ci;
		
		public FoeEntry(ChallengerInfo ci) {
			this.ci = ci;
		}
		
		public bool IsFriend {
			get {
				return false;
			}
		}
		
		public string Name {
			get {
				return ci.Npc.Name;
			}
		}
		
		public string Description {
			get {
				return ci.Description;
			}
		}
		
		public int Level {
			get {
				return ci.Npc.Level;
			}
		}
		
		public Texture Icon {
			get {
				return ci.SmallIcon;
			}
		}
		
		public bool Locked {
			get {
				return ci.Locked;
			}
			set {
				throw new System.NotSupportedException();
			}
		}
	}
	
	/// <summary>
	/// Friend view of an FbFriend that starts its picture download as soon as it is constructed.
	/// </summary>
	public class FriendEntry : FriendFoeEntry{
		private MainMenuBottomGUIConnector mmbGUICon;
		public FbFriend fbFriend;
		/// <summary>
		/// The field is set before the constructor body runs, so DownloadPicture already has a
		/// wrapper to fill.
		/// </summary>
		public Texture2DWrapper IconWrapper = new Texture2DWrapper ();
		
		public FriendEntry(FbFriend fbFriend, MainMenuBottomGUIConnector mmbGUICon) {
			this.fbFriend = fbFriend;
			mmbGUICon.DownloadPicture(this);
		}
		
		public bool IsFriend {
			get {
				return true;
			}
		}
		
		public string Name {
			get {
				return fbFriend.Name;
			}
		}
		
		public virtual string Description {
			get {
				return string.Empty;
			}
		}
		
		public virtual int Level {
			get {
				return 0;
			}
		}
		
		public Texture Icon {
			get {
				return IconWrapper.Texture;
			}
			set {
				IconWrapper.Texture = value;
			}
		}
		
		public bool Locked {
			get {
				return false;
			}
			set {
				throw new System.NotSupportedException();
			}
		}
	}
	
	/// <summary>
	/// Friend entry for an FbAlly, built on the ally's FriendInfo, with its own description and
	/// level.
	/// </summary>
	public class AllyEntry : FriendEntry {
		private MainMenuBottomGUIConnector mmbGUICon;
		public FbAlly fbAlly;
		
		public AllyEntry(FbAlly fbAlly, MainMenuBottomGUIConnector mmbGUICon) : base(fbAlly.FriendInfo, mmbGUICon) {
			this.fbAlly = fbAlly;
		}
		
		const string ALLY_DESCRIPTION = "You can challenge each of your allies 3 times a day. You can also get 1 AP point to each of your allies once a day. If you get an AP to an ally he might get you one as well.";
		
		public override string Description {
			get {
				return ALLY_DESCRIPTION;
			}
		}
		
		public override int Level {
			get {
				return fbAlly.Level;
			}
		}
	}
	
	/// <summary>
	/// Adds nothing to FriendEntry; its type marks the non-ally friends made by Friends and
	/// GetRandomFriendToInvite.
	/// </summary>
	public class InviteFriendEntry : FriendEntry {
		public InviteFriendEntry(FbFriend fbFriend, MainMenuBottomGUIConnector mmbGUICon) : base(fbFriend, mmbGUICon){
		}
	}
}
