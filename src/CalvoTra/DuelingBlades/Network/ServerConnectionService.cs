/*
 * Turns client actions into outgoing packets on one shared connection. Each public method builds
 * one CM_ template from its arguments and passes it to connection.SendPacket. The methods that
 * take a ReceivedResponse also register that callback with packetResponseService under a
 * ResponsePacket key, after the send in the same call. The three service fields are public and
 * nothing here assigns them, so outside code must set them before any method runs; Init comes
 * after platformService is set. Two other pieces of state live here: the account name that LogIn
 * sends, and the reconnection flags, which BlockReconnection sets and the read-only properties
 * expose.
 */
using System.Linq;
using CalvoTra.DuelingBlades.Admin;
using CalvoTra.DuelingBlades.Admin.CM;
using CalvoTra.DuelingBlades.BattleLobby;
using CalvoTra.DuelingBlades.BattleLobby.CM;
using CalvoTra.DuelingBlades.BattleRoom;
using CalvoTra.DuelingBlades.BattleRoom.CM;
using CalvoTra.DuelingBlades.BattleRoom.PacketData;
using CalvoTra.DuelingBlades.Chat;
using CalvoTra.DuelingBlades.Chat.CM;
using CalvoTra.Duelingblades.Chat;
using CalvoTra.DuelingBlades.ClassTree;
using CalvoTra.DuelingBlades.ClassTree.CM;
using CalvoTra.DuelingBlades.ClassTree.PacketData;
using CalvoTra.DuelingBlades.DevLogin;
using CalvoTra.DuelingBlades.DevLogin.CM;
using CalvoTra.DuelingBlades.Diamonds;
using CalvoTra.DuelingBlades.Diamonds.CM;
using CalvoTra.DuelingBlades.Facebook;
using CalvoTra.DuelingBlades.Facebook.CM;
using CalvoTra.DuelingBlades.GUIUtility;
using CalvoTra.DuelingBlades.Inn;
using CalvoTra.DuelingBlades.Inn.CM;
using CalvoTra.DuelingBlades.Items;
using CalvoTra.DuelingBlades.Items.CM;
using CalvoTra.DuelingBlades.Mail;
using CalvoTra.DuelingBlades.Mail.CM;
using CalvoTra.DuelingBlades.MainMenu;
using CalvoTra.DuelingBlades.MainMenu.CM;
using CalvoTra.DuelingBlades.Missions;
using CalvoTra.DuelingBlades.Missions.CM;
using CalvoTra.DuelingBlades.Network.ResponseService;
using CalvoTra.DuelingBlades.PlayerCreate.PacketData;
using CalvoTra.DuelingBlades.Purchase.GooglePlay;
using CalvoTra.DuelingBlades.Purchase.GooglePlay.CM;
using CalvoTra.DuelingBlades.Purchase.ItunesConnect;
using CalvoTra.DuelingBlades.Purchase.ItunesConnect.CM;
using CalvoTra.DuelingBlades.Quest.CM;
using CalvoTra.DuelingBlades.Rank;
using CalvoTra.DuelingBlades.Rank.CM;
using CalvoTra.DuelingBlades.Rank.PacketData;
using CalvoTra.DuelingBlades.SlotMachine;
using CalvoTra.DuelingBlades.SlotMachine.CM;
using CalvoTra.DuelingBlades.StartupPage;
using CalvoTra.DuelingBlades.Skills;
using CalvoTra.DuelingBlades.Skills.CM;
using CalvoTra.DuelingBlades.Player;
using CalvoTra.DuelingBlades.Player.PacketData;
using CalvoTra.Duelingblades.Network.CM;
using CalvoTra.UnityCommons.Network;
using System.Collections.Generic;
using System.Net;
using UnityEngine;

namespace CalvoTra.Duelingblades.Network
{
    /// <summary>
    /// Translates player actions into client packets on one connection; methods that take a
    /// ReceivedResponse also register it so a later packet result reaches the caller.
    /// </summary>
    public class ServerConnectionService : IServerConnectionService
    {
        /// <summary>
        /// Every send method dereferences this field without a null check, so calling any of them
        /// before it is assigned throws a NullReferenceException.
        /// </summary>
        public IConnection connection;
        /// <summary>
        /// Only the listener-registering methods and HasPendingResponse touch this field, so the
        /// send-only methods still work if it was never assigned.
        /// </summary>
        public CalvoTra.DuelingBlades.Network.ResponseService.PacketResponseService packetResponseService;
        /// <summary>
        /// Only Init reads this field.
        /// </summary>
        public PlatformService platformService;
        /// <summary>
        /// Both flags start false and change only through BlockReconnection.
        /// </summary>
        private bool reconnectionBlocked = false;
        /// <summary>
        /// Starts false like reconnectionBlocked. It is exposed read-only through AccountInUse, so
        /// reading the property never changes it.
        /// </summary>
        private bool accInUse = false;
        public bool AccountInUse { get { return this.accInUse; } }
        public bool ReconnectionBlocked { get { return reconnectionBlocked; } }

        /// <summary>
        /// Starts null. If LogIn runs before the setter, the auth packet is built with a null name.
        /// </summary>
        private string accName;
        /// <summary>
        /// The setter stores the value as given, with no check for null or empty names.
        /// </summary>
        public string AccountName { get { return this.accName; } set { this.accName = value; } }

        /// <summary>
        /// Sends the stored account name, so AccountName must be set before this is called.
        /// </summary>
        public void LogIn()
        {
            connection.SendPacket(new CM_FAKE_AUTH_TEMPLATE(this.accName));
        }

        /// <summary>
        /// Address and port are handed straight to Connect, with no range check on the port here.
        /// </summary>
        public void StartGameConnection(IPAddress remoteIP, int port)
        {
            connection.Connect(remoteIP, port);
        }

        public void JoinQuickBattle()
        {
            // Takes no arguments and registers no listener, so the caller gets no result from this
            // method. CancelQuickBattle sends the matching cancel packet.
            connection.SendPacket(new CM_QUICK_BATTLE_TEMPLATE());
        }

        public void SendMessageToBattleLobby(string message)
        {
            // Lobby and battlefield chat build the same packet type. The only difference is the
            // ChatType argument: LOBBY here, BATTLE_FIELD in SendMessageToBattleField.
            connection.SendPacket(new CM_SEND_CHAT_MESSAGE_TEMPLATE(message, ChatType.LOBBY));
        }

        public void SendMessageToBattleField(string message)
        {
            connection.SendPacket(new CM_SEND_CHAT_MESSAGE_TEMPLATE(message, ChatType.BATTLE_FIELD));
        }

        public void QuitLobby()
        {
            connection.SendPacket(new CalvoTra.DuelingBlades.BattleLobby.CM.CM_QUIT_LOBBY_TEMPLATE());
        }

        public void KickPlayer(PlayerId playerId)
        {
            // No listener is registered, so whether the kick succeeded is not reported back
            // through this method.
            connection.SendPacket(new CalvoTra.DuelingBlades.BattleLobby.CM.CM_KICK_ANOTHER_PLAYER_FROM_LOBBY_TEMPLATE(playerId));
        }

        public void SendPlayerReady()
        {
            // This is the lobby ready request. It is a different packet from the BattleRoom
            // player-ready template that SendBattleFieldLoaded sends after the battlefield has
            // loaded.
            connection.SendPacket(new CalvoTra.DuelingBlades.BattleLobby.CM.CM_REQUEST_LOBBY_READY_TEMPLATE());
        }

        public void StartBattle()
        {
            // Uses the MainMenu start-battle template, not one from the BattleLobby namespace.
            connection.SendPacket(new CalvoTra.DuelingBlades.MainMenu.CM.CM_REQUEST_START_BATTLE_TEMPLATE());
        }

        public void CreateCharacter(CharacterCreationPacketData baseCharacterInfo)
        {
            // The creation data object is passed to the template as given, and no listener is
            // registered for the result.
            connection.SendPacket(new CalvoTra.DuelingBlades.PlayerCreate.CM.CM_CREATE_CHARACTER_TEMPLATE(baseCharacterInfo));
        }

        /// <summary>
        /// The list is copied to an array before sending, so changes to the list after this call do
        /// not alter the sent packet.
        /// </summary>
        public void SendRequestsToServer(List<ActionRequest> requests, byte turnId)
        {
            var toSend = requests.ToArray();
            // turnId is a byte, so turn numbers range from 0 to 255. An empty list still sends a
            // packet with an empty array, while a null list makes ToArray throw
            // ArgumentNullException before anything is sent.
            connection.SendPacket(new CM_REGISTER_TURN_REQUESTS_TEMPLATE(turnId, toSend));
        }

        public void BattleFieldSelected(int battleFieldId)
        {
            // The id is forwarded without checking it against any known battlefield list.
            connection.SendPacket(new CalvoTra.DuelingBlades.BattleLobby.CM.CM_SELECT_BATTLE_FIELD_TEMPLATE(battleFieldId));
        }


        public void SendAdminCommand(string msgToSend)
        {
            // The command text is sent verbatim, and no reply listener is registered.
            connection.SendPacket(new CM_ADMIN_COMMAND_TEMPLATE(msgToSend));
        }

        public void SendClashGameScore(int score)
        {
            // The score is passed through as an int, with no range check here.
            connection.SendPacket(new CM_CLASH_SCORE_TEMPLATE(score));
        }

        public void RequestClassInfo()
        {
            // Takes no arguments; the class progression info arrives later as a server packet, not
            // through a callback.
            connection.SendPacket(new CM_CLASS_PROGRESSION_INFO_TEMPLATE());
        }

        /// <summary>
        /// The packet is sent before the listener is registered; registration happens in the same
        /// call, before any server reply can be handled here.
        /// </summary>
        public void BuyClassProgression(ClassProgressionUpgrade[] upgrades, CalvoTra.DuelingBlades.Network.ResponseService.ReceivedResponse receivedResponse)
        {
            connection.SendPacket(new CM_CLASS_PROGRESSION_BUY_TEMPLATE(upgrades));
            this.packetResponseService.RegisterResponseListener(CalvoTra.DuelingBlades.Network.ResponseService.ResponsePacket.BUY_CLASS_PROGRESSION, receivedResponse);
        }

        public void BuySkill(int skillId, CalvoTra.DuelingBlades.Network.ResponseService.ReceivedResponse receivedResponse)
        {
            // BuySkill, EquipSkill and UnequipSkill each register under their own ResponsePacket
            // key: BUY_SKILL, EQUIP_SKILL and UNEQUIP_SKILL.
            connection.SendPacket(new CalvoTra.DuelingBlades.Skills.CM.CM_BUY_SKILL_TEMPLATE(skillId));
            this.packetResponseService.RegisterResponseListener(CalvoTra.DuelingBlades.Network.ResponseService.ResponsePacket.BUY_SKILL, receivedResponse);
        }

        public void EquipSkill(PlayerClass playerClass, int skillId, byte slotId, CalvoTra.DuelingBlades.Network.ResponseService.ReceivedResponse receivedResponse)
        {
            // slotId is a byte, so slot numbers range from 0 to 255. The player class goes along
            // because the skill is equipped for that specific class.
            connection.SendPacket(new CM_EQUIP_SKILL_TEMPLATE(playerClass, skillId, slotId));
            this.packetResponseService.RegisterResponseListener(CalvoTra.DuelingBlades.Network.ResponseService.ResponsePacket.EQUIP_SKILL, receivedResponse);
        }

        public void UnequipSkill(PlayerClass playerClass, int skillId, CalvoTra.DuelingBlades.Network.ResponseService.ReceivedResponse receivedResponse)
        {
            // No slot is sent here, only the class and skill id, unlike EquipSkill.
            connection.SendPacket(new CM_UNEQUIP_SKILL_TEMPLATE(playerClass, skillId));
            this.packetResponseService.RegisterResponseListener(CalvoTra.DuelingBlades.Network.ResponseService.ResponsePacket.UNEQUIP_SKILL, receivedResponse);
        }

        public void SendBattleFieldLoaded()
        {
            // Sent after the battlefield has loaded. It uses the BattleRoom CM_PLAYER_READY
            // template, not the lobby ready request.
            connection.SendPacket(new CalvoTra.DuelingBlades.BattleRoom.CM.CM_PLAYER_READY_TEMPLATE());
        }

        /// <summary>
        /// Unlike its neighbours this uses the short ResponsePacket and ReceivedResponse names,
        /// which resolve to the same ResponseService types through the using directive.
        /// </summary>
        public void SwitchClass(PlayerClass playerClass, ReceivedResponse receivedResponse)
        {
            connection.SendPacket(new CM_SWITCH_CLASS_TEMPLATE(playerClass));
            this.packetResponseService.RegisterResponseListener(ResponsePacket.SWITCH_CLASS, receivedResponse);
        }

        /// <summary>
        /// The false flag marks a real challenge, and RequestPracticeChallenge sends the same
        /// packet with true.
        /// </summary>
        public void RequestChallenge(byte challengerId)
        {
            CM_REQUEST_CHALLENGER_TEMPLATE packet = new CM_REQUEST_CHALLENGER_TEMPLATE(challengerId, false);
            this.connection.SendPacket(packet);
        }

        public void RequestPracticeChallenge(byte challengerId)
        {
            this.connection.SendPacket(new CM_REQUEST_CHALLENGER_TEMPLATE(challengerId, true));
        }

        public void RequestMissionsInfo()
        {
            // Takes no arguments. SendViewedNewMissions is a separate packet that marks new
            // missions as seen.
            this.connection.SendPacket(new CM_REQUEST_MISSIONS_TEMPLATE());
        }

        public void UseItem(long itemUid, CalvoTra.DuelingBlades.Network.ResponseService.ReceivedResponse receivedResponse)
        {
            this.connection.SendPacket(new CM_USE_ITEM_TEMPLATE(itemUid));
            // The parameter is declared with the fully qualified ReceivedResponse name, while the
            // key uses the short ResponsePacket name. Both refer to the same ResponseService
            // types.
            packetResponseService.RegisterResponseListener(ResponsePacket.USE_ITEM, receivedResponse);
        }

        public void SellItem(long itemUid, int amount, CalvoTra.DuelingBlades.Network.ResponseService.ReceivedResponse receivedResponse)
        {
            // amount is forwarded unchanged, so zero or negative counts are not rejected here.
            this.connection.SendPacket(new CM_SELL_ITEM_TEMPLATE(itemUid, amount));
            this.packetResponseService.RegisterResponseListener(ResponsePacket.SELL_ITEM, receivedResponse);

        }

        /// <summary>
        /// The buyWithDiamonds flag travels in the packet; the listener is keyed only by BUY_ITEM,
        /// whichever currency is used.
        /// </summary>
        public void BuyItem(int buyTemplateId, CalvoTra.DuelingBlades.Network.ResponseService.ReceivedResponse receivedResponse, bool buyWithDiamonds)
        {
            this.connection.SendPacket(new CM_BUY_ITEM_TEMPLATE(buyTemplateId, buyWithDiamonds));
            this.packetResponseService.RegisterResponseListener(ResponsePacket.BUY_ITEM, receivedResponse);
        }

        public void RequestLeaderboardPage(RankInfoType rankInfoType, byte pageId)
        {
            // The rank type and page id are wrapped in one LeaderboardInfo before sending. pageId
            // is a byte, so pages range from 0 to 255.
            this.connection.SendPacket(new CM_REQUEST_LEADERBOARD_PAGE_TEMPLATE(new LeaderboardInfo(rankInfoType, pageId)));
        }

        public void RequestPlayerRankInfo()
        {
            // Takes no arguments and registers no listener.
            this.connection.SendPacket(new CM_REQUEST_RANK_TEMPLATE());
        }

        public void RequestAllyDuel(PlayerId allyId)
        {
            // Only the ally's PlayerId is sent, and no reply listener is registered.
            this.connection.SendPacket(new CM_REQUEST_ALLY_DUEL_TEMPLATE(allyId));
        }

        public void FriendsInvited(long requestId, long[] friendIds)
        {
            // The request id and the friend id array go into one packet. An empty array is sent as
            // is, with no filtering here.
            this.connection.SendPacket(new CM_FRIENDS_INVITED_TEMPLATE(requestId, friendIds));
        }

        public void FeedPosted(string feedId, WallPostType feedType)
        {
            // Both the post id and its WallPostType go into one packet, and no listener is
            // registered.
            this.connection.SendPacket(new CM_FB_FEED_POSTED_TEMPLATE(feedId, feedType));
        }

        public void HandleFeedId(string feedId)
        {
            // Only the id string is sent, without the WallPostType that FeedPosted includes.
            this.connection.SendPacket(new CM_HANDLE_FEED_ID_TEMPLATE(feedId));
        }

        public void DeleteMail(long mailId, CalvoTra.DuelingBlades.Network.ResponseService.ReceivedResponse receivedResponse)
        {
            this.connection.SendPacket(new CM_DELETE_MAIL_TEMPLATE(mailId));
            this.packetResponseService.RegisterResponseListener(ResponsePacket.DELETE_MAIL, receivedResponse);
        }

        public void GiveAp(PlayerId playerId)
        {
            // Only the target PlayerId is sent, so the amount given is not chosen here.
            this.connection.SendPacket(new CM_GIVE_AP_TEMPLATE(playerId));
        }

        public void KongregatePurchased()
        {
            // Carries no payload, so nothing identifying the purchase is sent from here.
            this.connection.SendPacket(new CM_KONGREGATE_PURCHASE_TEMPLATE());
        }

        public void StartFriendsterPurchase(string fbItem)
        {
            // The item string is the only payload.
            this.connection.SendPacket(new CM_FRIENDSTER_PURCHASE_TEMPLATE(fbItem));
        }

        public void SendViewedNewMissions()
        {
            this.connection.SendPacket(new CM_VIEWED_NEW_MISSIONS_TEMPLATE());
        }

        public void SendSettingsUpdate(params CalvoTra.DuelingBlades.PlayerCreate.PacketData.CharacterSettingData[] settings)
        {
            // Because settings is a params array, a call with no arguments sends an update packet
            // with an empty array.
            this.connection.SendPacket(new CM_UPDATE_SETTINGS_TEMPLATE(settings));
        }

        public void CancelQuickBattle()
        {
            // A separate cancel packet with no payload and no listener. It does not check whether
            // JoinQuickBattle was called first.
            this.connection.SendPacket(new CM_CANCEL_QUICK_BATTLE_TEMPLATE());
        }

        public void requestBattleRewardMod()
        {
            // Sends the lobby stats request packet. No reward value is passed in or returned here.
            this.connection.SendPacket(new CalvoTra.DuelingBlades.BattleLobby.CM.CM_REQUEST_LOBBY_STATS_TEMPLATE());
        }

        /// <summary>
        /// Lets callers see whether a reply of this kind is still awaited, for example before
        /// sending a second request of the same kind.
        /// </summary>
        public bool HasPendingResponse(ResponsePacket responsePacket)
        {
            return this.packetResponseService.HasPendingResponse(responsePacket);
        }

        /// <summary>
        /// Must run once after platformService is assigned, since it hands this instance to the
        /// platform service.
        /// </summary>
        public void Init()
        {
            this.platformService.SetServerConnectionService(this);
        }

        public void RequestQuestState()
        {
            // RequestQuestState, SendQuestTapped and ShuffleQuestEnemy each send a payload-free
            // quest packet and register no listener.
            connection.SendPacket(new CM_QUEST_STATUS_TEMPLATE());
        }

        public void SendQuestTapped()
        {
            connection.SendPacket(new CM_QUEST_TAPPED_TEMPLATE());
        }

        public void ShuffleQuestEnemy()
        {
            connection.SendPacket(new CM_QUEST_SHUFFLE_TEMPLATE());
        }

        public void RequestEncounterChallengerByUsingDiamonds()
        {
            // The diamond-paid encounter request carries no payload, so no cost or challenger id
            // is sent from here.
            this.connection.SendPacket(new CalvoTra.DuelingBlades.Quest.CM.CM_QUEST_ENCOUNTER_WITH_DIAMONDS_TEMPLATE());
        }

        public void RequestSlotMachineSettings()
        {
            // Takes no arguments; the settings come back as a server packet, not through a
            // callback.
            connection.SendPacket(new CM_SLOT_MACHINE_SETTINGS_TEMPLATE());
        }

        public void SlotMachineSpin(bool uberSpin)
        {
            // The uberSpin flag is the only payload and chooses which kind of spin is requested.
            connection.SendPacket(new CM_SLOT_MACHINE_SPIN_TEMPLATE(uberSpin));
        }

        public void BuyWithDiamonds(string commodityId)
        {
            // Only the commodity id string is sent, and no listener is registered for the result.
            connection.SendPacket(new CM_BUY_WITH_DIAMONDS_TEMPLATE(commodityId));
        }

        /// <summary>
        /// Both store transactions register under MOBILE_TRANSACTION, so one shared response type
        /// covers iTunes and Google Play verification.
        /// </summary>
        public void FinalizeItunesTransaction(string transactionId, string transactionReceipt, CalvoTra.DuelingBlades.Network.ResponseService.ReceivedResponse receivedResponse)
        {
            connection.SendPacket(new CM_ITUNES_VERIFY_TRANSACTION_TEMPLATE(transactionId, transactionReceipt));
            packetResponseService.RegisterResponseListener(CalvoTra.DuelingBlades.Network.ResponseService.ResponsePacket.MOBILE_TRANSACTION, receivedResponse);
        }

        public void FinalizeGooglePlayTransaction(string signedData, string signature, CalvoTra.DuelingBlades.Network.ResponseService.ReceivedResponse receivedResponse)
        {
            connection.SendPacket(new CM_GOOGLE_BILLING_VERIFY_TRANSACTION_TEMPLATE(signedData, signature));
            // Google Play sends the signed data and its signature rather than a transaction id and
            // receipt. If both finalize methods are called before a reply arrives, both callbacks
            // sit under one key, and PacketResponseService decides which one a reply reaches.
            packetResponseService.RegisterResponseListener(CalvoTra.DuelingBlades.Network.ResponseService.ResponsePacket.MOBILE_TRANSACTION, receivedResponse);
        }

        /// <summary>
        /// Sets both flags together; the server block handler passes true for both.
        /// </summary>
        public void BlockReconnection(bool block, bool accInUse)
        {
            // Both fields are overwritten on every call, so passing false for both clears an
            // earlier block and the account-in-use mark together.
            reconnectionBlocked = block;
            this.accInUse = accInUse;
        }


        public void GuiStateChanged(GUIType guiType)
        {
            // Reports the given GUI type to the server. No listener is registered, and the local
            // GUI state is not changed here.
            connection.SendPacket(new CM_GUI_STATE_CHANGED_TEMPLATE(guiType));
        }
    }
}
