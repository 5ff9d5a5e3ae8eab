/*
 * Declares every call the client makes to the game server, from connecting and logging in through
 * lobby, battle, shop, social and payment actions. Most calls return nothing. The ones that take a
 * ReceivedResponse pass the server's answer to that callback. HasPendingResponse lets a caller
 * check whether a given response packet is still awaited. AccountName can be read and written.
 * ReconnectionBlocked and AccountInUse have no setters, and BlockReconnection is the only member
 * here that takes matching values.
 */
using System.Collections.Generic;
using System.Net;
using CalvoTra.DuelingBlades.Rank;
using CalvoTra.DuelingBlades.BattleRoom.PacketData;
using CalvoTra.DuelingBlades.Facebook;
using CalvoTra.DuelingBlades.GUIUtility;
using CalvoTra.DuelingBlades.Network.ResponseService;
using CalvoTra.DuelingBlades.Player;
using CalvoTra.DuelingBlades.PlayerCreate.PacketData;
using CalvoTra.DuelingBlades.Player.PacketData;
using CalvoTra.DuelingBlades.ClassTree.PacketData;

namespace CalvoTra.Duelingblades.Network
{
	public interface IServerConnectionService
	{
		string AccountName { get; set; } 
		bool ReconnectionBlocked { get; }
		bool AccountInUse { get; }
		
		void Init ();
		void StartGameConnection (IPAddress remoteIP, int port); 
		void LogIn ();
		void JoinQuickBattle ();
		void SendMessageToBattleLobby (string message);
		bool HasPendingResponse (ResponsePacket responsePacket);
		void QuitLobby ();
		void KickPlayer (PlayerId playerId);
		void SendPlayerReady ();
		void StartBattle ();
		void CreateCharacter (CharacterCreationPacketData baseCharacterInfo);
		/// <summary>
		/// All requests for one turn go in a single call with a byte turn id, so the id ranges from
		/// 0 to 255.
		/// </summary>
		void SendRequestsToServer (List<ActionRequest> Requests, byte turnId);
		void BattleFieldSelected (int battleFieldId);
		void SendAdminCommand (string msgToSend);
		void SendClashGameScore (int score);
		void RequestClassInfo ();
		void BuyClassProgression (ClassProgressionUpgrade[] upgrades, 
			ReceivedResponse receivedResponse);
		void BuySkill (int skillId, ReceivedResponse receivedResponse);
		void EquipSkill (PlayerClass playerClass, int skillId, byte slotId, ReceivedResponse receivedResponse);
		void UnequipSkill (PlayerClass playerClass, int skillId, ReceivedResponse receivedResponse);
		void SendBattleFieldLoaded ();
		void SendMessageToBattleField (string msgToSend);
		void SwitchClass (PlayerClass playerClass, ReceivedResponse receivedResponse);
		void RequestPracticeChallenge (byte challengerId);
		void RequestChallenge (byte challengerId);
		void RequestMissionsInfo ();
		void UseItem (long itemUid, ReceivedResponse receivedResponse);
		void SellItem (long itemUid, int amount, ReceivedResponse receivedResponse);
		void BuyItem (int buyItemTemplateId, ReceivedResponse receivedResponse, bool buyWithDiamonds);
		/// <summary>
		/// The page index is a byte, so this call can only ask for indexes 0 to 255.
		/// </summary>
		void RequestLeaderboardPage (RankInfoType rankInfoType, byte index);	
		void RequestPlayerRankInfo ();
		void RequestAllyDuel (PlayerId allyId);
		void FriendsInvited (long requestId, long[] friendIds);
		void FeedPosted (string feedId, WallPostType feedType);
		void HandleFeedId (string feedId);
		void DeleteMail (long mailId, ReceivedResponse receivedResponse);
		void GiveAp (PlayerId playerId);
		void KongregatePurchased ();
		void StartFriendsterPurchase (string fbItem);
		void SendViewedNewMissions ();
		/// <summary>
		/// Because the parameter is params, callers can pass any number of settings in one call,
		/// including none.
		/// </summary>
		void SendSettingsUpdate (params CharacterSettingData[] setitngs);
		void CancelQuickBattle ();
		void requestBattleRewardMod ();
		void RequestQuestState ();
		void SendQuestTapped ();
		void ShuffleQuestEnemy ();
		void RequestEncounterChallengerByUsingDiamonds ();
		void RequestSlotMachineSettings ();
		void SlotMachineSpin (bool uberSpin);
		void BuyWithDiamonds (string commodityId);
		void FinalizeItunesTransaction (string transactionId, string transactionReceipt, 
			ReceivedResponse receivedResponse);
		void FinalizeGooglePlayTransaction (string signedData, string signature, 
			ReceivedResponse receivedResponse);
		/// <summary>
		/// The two arguments line up with the read-only ReconnectionBlocked and AccountInUse
		/// properties, which this interface offers no other way to change.
		/// </summary>
		void BlockReconnection (bool block, bool accInUse);
		void GuiStateChanged (GUIType guiType);
	}
}
