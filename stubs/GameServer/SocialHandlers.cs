// Stand-in for the game's server: the social side. Mail (accepting a gift deletes it and credits its
// AP or gold), allies (their list and status, gifting AP with its cooldown and daily cap, duels
// between allies), the web page's reports (invites, feed posts, Kongregate purchases), Game Center
// friends, and the stores: AP and gold bought with diamonds, Google Play diamond packs (unpaid
// unless a test turns the check on). Prices and the gift cooldown come from the shipped config.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Text.RegularExpressions;
using System.Xml.Linq;
using CalvoTra.DuelingBlades.Diamonds;
using CalvoTra.DuelingBlades.Facebook;
using CalvoTra.DuelingBlades.Mail;
using CalvoTra.DuelingBlades.Network;
using CalvoTra.DuelingBlades.Network.ResponseService;
using CalvoTra.DuelingBlades.Player.PacketData;
using CalvoTra.Duelingblades.Friends.SM;
using CalvoTra.UnityCommons.Network.Buffer;
using Prime31;

namespace GameServer
{
	public static partial class Handlers
	{
		public const int CM_DUEL_RESPONSE = 36;
		public const int CM_FRIENDS_INVITED = 37;
		public const int CM_FB_FEED_POSTED = 38;
		public const int CM_HANDLE_FEED_ID = 39;
		public const int CM_REQUEST_MAIL = 40;
		public const int CM_DELETE_MAIL = 41;
		public const int CM_GIVE_AP = 48;
		public const int CM_KONGREGATE_PURCHASE = 49;
		public const int CM_REQUEST_GAMECENTER_FRIENDS = 68;
		public const int CM_GOOGLE_BILLING_VERIFY_TRANSACTION = 71;

		public const int SM_FB_ALLY_STATUS_CHANGED = 35;
		public const int SM_DUEL_REQUEST = 36;
		public const int SM_DUEL_REQUEST_STATE = 37;
		public const int SM_NEW_MAIL = 40;
		public const int SM_GAMECENTER_FRIENDS = 55;

		/// <summary>
		/// The most allies that may be gifted AP within one cooldown (the client's own cap).
		/// </summary>
		private const int MaxApGiftsPerDay = 25;

		/// <summary>
		/// The store commodities bought with diamonds: "ap_10", "gold_4000", … (the count after the
		/// underscore), each priced by the config's "AP_10_COST", "GOLD_4000_COST", ….
		/// </summary>
		private static readonly Regex StoreCommodity = new Regex(@"^(ap|gold)_(\d+)$");

		/// <summary>
		/// A Google Play diamond pack's product id ends with its diamond count.
		/// </summary>
		private static readonly Regex DiamondPack = new Regex(@"\.(\d+)diamonds$");

		/// <summary>
		/// Off: the billing stand-in answers unpaid and every Google Play order is refused. Only a
		/// test turns it on.
		/// </summary>
		public static bool GoogleOrdersPaid;

		private static readonly bool socialHandlers = Register(() =>
		{
			Add(CM_REQUEST_MAIL, (session, body) => SendMail(session));
			Add(CM_DELETE_MAIL, DeleteMail);
			Add(CM_GIVE_AP, GiveAp);
			Add(CM_DUEL_RESPONSE, DuelResponse);
			Add(CM_FRIENDS_INVITED, FriendsInvited);
			Add(CM_FB_FEED_POSTED, FeedPosted);
			Add(CM_HANDLE_FEED_ID, (session, body) => session.Account.HandledFeedIds.Add(session.Protocol.readString(body)));
			Add(CM_KONGREGATE_PURCHASE, KongregatePurchase);
			Add(CM_REQUEST_GAMECENTER_FRIENDS, GameCenterFriends);
			Add(CM_GOOGLE_BILLING_VERIFY_TRANSACTION, GoogleBillingVerify);
		});

		/// <summary>
		/// A param's value in the game config.
		/// </summary>
		internal static string ConfigParam(string name)
		{
			return (string) ResourceXml("Config/dev_config").Elements("param").First(e => (string) e.Attribute("name") == name).Attribute("value");
		}

		private static int ConfigInt(string name)
		{
			return int.Parse(ConfigParam(name));
		}

		/// <summary>
		/// For CM_BUY_WITH_DIAMONDS (InnHandlers.cs): an AP or gold store commodity costs its
		/// config price in diamonds and adds its count; SM_CHARACTER_UPDATE when bought.
		/// </summary>
		private static BuyWithDiamondsResult BuyStoreCommodity(Session session, string commodityId)
		{
			Account account = session.Account;
			Match match = StoreCommodity.Match(commodityId);
			if (!match.Success)
			{
				return BuyWithDiamondsResult.INCORRECT_COMMODITY;
			}
			int cost = ConfigInt(commodityId.ToUpper() + "_COST");
			if (account.Diamonds < cost)
			{
				return BuyWithDiamondsResult.NOT_ENOUGHT_DIAMONDS;
			}
			account.Diamonds -= cost;
			bool ap = match.Groups[1].Value == "ap";
			if (ap)
			{
				account.Ap += int.Parse(match.Groups[2].Value);
			}
			else
			{
				account.Gold += int.Parse(match.Groups[2].Value);
			}
			SendCharacterUpdate(session, ap: ap, gold: !ap, diamonds: true);
			return BuyWithDiamondsResult.SUCCESS;
		}

		/// <summary>
		/// Signed order data (JSON with "orders", the latest last) and its signature. The stand-in
		/// has no store key: it refuses every order (ERROR) unless GoogleOrdersPaid is on; then a
		/// signature must be there, and an order id is credited once. The pack's diamonds,
		/// SM_CHARACTER_UPDATE, then SM_PACKET_RESULT MOBILE_TRANSACTION.
		/// </summary>
		private static void GoogleBillingVerify(Session session, ByteBuffer body)
		{
			ProtocolImpl p = session.Protocol;
			Account account = session.Account;
			string signedData = p.readString(body);
			string signature = p.readString(body);
			ResponseResult result = ResponseResult.ERROR;
			ArrayList orders = signedData.hashtableFromJson() != null ? signedData.hashtableFromJson()["orders"] as ArrayList : null;
			Hashtable order = orders != null && orders.Count > 0 ? orders[orders.Count - 1] as Hashtable : null;
			if (GoogleOrdersPaid && order != null && !string.IsNullOrEmpty(signature))
			{
				string orderId = Convert.ToString(order["orderId"]);
				Match pack = DiamondPack.Match(Convert.ToString(order["productId"]));
				if (pack.Success && !account.GoogleOrders.Contains(orderId))
				{
					account.GoogleOrders.Add(orderId);
					account.Diamonds += int.Parse(pack.Groups[1].Value);
					SendCharacterUpdate(session, diamonds: true);
					result = ResponseResult.SUCCESS;
				}
			}
			SendPacketResult(session, ResponsePacket.MOBILE_TRANSACTION, result);
		}

		/// <summary>
		/// SM_MAIL: the account's whole mailbox.
		/// </summary>
		private static void SendMail(Session session)
		{
			ProtocolImpl p = session.Protocol;
			session.Send(SM_MAIL, b =>
			{
				p.writeShort(b, session.Account.Mail.Count);
				foreach (Mail mail in session.Account.Mail)
				{
					WriteMailData(p, b, mail);
				}
			});
		}

		/// <summary>
		/// MailData in its readMe order.
		/// </summary>
		private static void WriteMailData(ProtocolImpl p, ByteBuffer b, Mail mail)
		{
			p.writeLong(b, mail.MailId);
			p.writePacketData(b, new PlayerId(mail.SenderId, mail.SenderPlatform, ""));
			p.writeByte(b, (int) mail.Type);
			p.writeInt(b, mail.Param);
		}

		/// <summary>
		/// A mail arrives (an ally's gift): it joins the account's mailbox and SM_NEW_MAIL goes out.
		/// </summary>
		public static Mail SendNewMail(StandInServer server, long senderId, PlatformType senderPlatform, MailType type, int param)
		{
			Account account = server.Account;
			Mail mail;
			lock (account)
			{
				mail = new Mail { MailId = account.Mail.Count == 0 ? 1 : account.Mail.Max(m => m.MailId) + 1, SenderId = senderId, SenderPlatform = senderPlatform, Type = type, Param = param };
				account.Mail.Add(mail);
			}
			server.SendToAll(SM_NEW_MAIL, b => WriteMailData(new ProtocolImpl(), b, mail));
			return mail;
		}

		/// <summary>
		/// The mail id: accepting the mail deletes it and credits its AP or gold, then
		/// SM_PACKET_RESULT DELETE_MAIL (the client credits the same amount); ERROR when the
		/// account has no such mail.
		/// </summary>
		private static void DeleteMail(Session session, ByteBuffer body)
		{
			Account account = session.Account;
			long mailId = session.Protocol.readLong(body);
			Mail mail = account.Mail.FirstOrDefault(m => m.MailId == mailId);
			if (mail != null)
			{
				account.Mail.Remove(mail);
				if (mail.Type == MailType.AP)
				{
					account.Ap += mail.Param;
				}
				else if (mail.Type == MailType.GOLD)
				{
					account.Gold += mail.Param;
				}
			}
			SendPacketResult(session, ResponsePacket.DELETE_MAIL, mail != null ? ResponseResult.SUCCESS : ResponseResult.ERROR);
		}

		/// <summary>
		/// FbAlly in its readMe order: FbFriend (name, PlayerId), online, level, BP, the time of the
		/// account's last AP gift to it.
		/// </summary>
		private static void WriteFbAlly(ProtocolImpl p, ByteBuffer b, Ally ally)
		{
			p.writeString(b, ally.Name);
			p.writePacketData(b, new PlayerId(ally.UserId, ally.PlatformType, ""));
			p.writeBool(b, ally.Online);
			p.writeByte(b, ally.Level);
			p.writeInt(b, ally.Bp);
			p.writeLong(b, ally.LastApGiftTime);
		}

		/// <summary>
		/// SM_FB_FRIENDS_ALLIES: the account's allies.
		/// </summary>
		public static void SendAllies(StandInServer server)
		{
			List<Ally> allies;
			lock (server.Account)
			{
				allies = server.Account.Allies.ToList();
			}
			server.SendToAll(SM_FB_FRIENDS_ALLIES, b =>
			{
				ProtocolImpl p = new ProtocolImpl();
				p.writeShort(b, allies.Count);
				foreach (Ally ally in allies)
				{
					WriteFbAlly(p, b, ally);
				}
			});
		}

		/// <summary>
		/// An ally logs in or out, or a friend starts playing (added to the allies):
		/// SM_FB_ALLY_STATUS_CHANGED.
		/// </summary>
		public static void SetAllyStatus(StandInServer server, Ally ally, bool online)
		{
			lock (server.Account)
			{
				ally.Online = online;
				if (!server.Account.Allies.Contains(ally))
				{
					server.Account.Allies.Add(ally);
				}
			}
			server.SendToAll(SM_FB_ALLY_STATUS_CHANGED, b => WriteFbAlly(new ProtocolImpl(), b, ally));
		}

		/// <summary>
		/// The ally's PlayerId. Given when the ally's cooldown (GIVE_AP_DELAY_TIME) is over and
		/// fewer than 25 allies were gifted within it; no answer (the ally gets the mail).
		/// </summary>
		private static void GiveAp(Session session, ByteBuffer body)
		{
			Account account = session.Account;
			PlayerId allyId = session.Protocol.readPacketData<PlayerId>(body);
			long now = DateTimeOffset.UtcNow.ToUnixTimeMilliseconds();
			long delay = ConfigInt("GIVE_AP_DELAY_TIME");
			Ally ally = account.Allies.FirstOrDefault(a => a.UserId == allyId.PlatformId && a.PlatformType == allyId.PlatformType);
			int giftedInCooldown = account.Allies.Count(a => now - a.LastApGiftTime <= delay);
			if (ally == null || now - ally.LastApGiftTime <= delay || giftedInCooldown >= MaxApGiftsPerDay)
			{
				Console.WriteLine("CM_GIVE_AP refused: " + (ally == null ? "not an ally" : "cooldown or daily cap"));
				return;
			}
			ally.LastApGiftTime = now;
			account.ApGiftsGiven.Add(ally.UserId);
		}

		/// <summary>
		/// An ally challenges the account: SM_DUEL_REQUEST (not the requestor), with the seconds
		/// the challenge stands.
		/// </summary>
		public static void ChallengeFromAlly(StandInServer server, Ally ally, byte seconds)
		{
			lock (server.Account)
			{
				server.Account.DuelChallenger = ally;
			}
			server.SendToAll(SM_DUEL_REQUEST, b =>
			{
				ProtocolImpl p = new ProtocolImpl();
				p.writeBool(b, false);
				p.writePacketData(b, new PlayerId(ally.UserId, ally.PlatformType, ""));
				p.writeString(b, ally.Name);
				p.writeByte(b, seconds);
			});
		}

		/// <summary>
		/// The challenger takes the challenge back: SM_DUEL_REQUEST_STATE CANCELLED_BY_REQUESTOR.
		/// </summary>
		public static void CancelChallenge(StandInServer server)
		{
			Ally ally;
			lock (server.Account)
			{
				ally = server.Account.DuelChallenger;
				server.Account.DuelChallenger = null;
			}
			server.SendToAll(SM_DUEL_REQUEST_STATE, b =>
			{
				ProtocolImpl p = new ProtocolImpl();
				p.writeString(b, ally.Name);
				p.writeByte(b, (int) State.CANCELLED_BY_REQUESTOR);
			});
		}

		/// <summary>
		/// The accept flag, answering the standing challenge: kept, and the challenge ends. An
		/// accept is told back as SM_DUEL_REQUEST_STATE ACCEPTED (the challenger's side opens the
		/// lobby); a decline goes to the challenger only.
		/// </summary>
		private static void DuelResponse(Session session, ByteBuffer body)
		{
			Account account = session.Account;
			bool accept = session.Protocol.readBool(body);
			Ally challenger = account.DuelChallenger;
			account.DuelResponses.Add(accept);
			account.DuelChallenger = null;
			if (accept && challenger != null)
			{
				session.Send(SM_DUEL_REQUEST_STATE, b =>
				{
					session.Protocol.writeString(b, challenger.Name);
					session.Protocol.writeByte(b, (int) State.ACCEPTED);
				});
			}
		}

		/// <summary>
		/// The page's request id, then the invited friends' user ids: kept.
		/// </summary>
		private static void FriendsInvited(Session session, ByteBuffer body)
		{
			ProtocolImpl p = session.Protocol;
			p.readLong(body);
			int count = p.readShort(body);
			for (int i = 0; i < count; i++)
			{
				session.Account.InvitedFriends.Add(p.readLong(body));
			}
		}

		/// <summary>
		/// The feed id and its WallPostType byte: kept.
		/// </summary>
		private static void FeedPosted(Session session, ByteBuffer body)
		{
			string feedId = session.Protocol.readString(body);
			WallPostType type = (WallPostType) session.Protocol.readByte(body);
			session.Account.PostedFeeds.Add(feedId + ":" + type);
		}

		/// <summary>
		/// The page tells of a Kongregate purchase: the stand-in's Kongregate has no paid order, so
		/// nothing is credited; SM_CHARACTER_UPDATE with the diamonds as they are.
		/// </summary>
		private static void KongregatePurchase(Session session, ByteBuffer body)
		{
			session.Account.KongregatePurchaseChecks++;
			SendCharacterUpdate(session, diamonds: true);
		}

		/// <summary>
		/// The Game Center friend ids: SM_GAMECENTER_FRIENDS with the allies among them, each its
		/// Game Center id, then FbAlly.
		/// </summary>
		private static void GameCenterFriends(Session session, ByteBuffer body)
		{
			ProtocolImpl p = session.Protocol;
			int count = p.readShort(body);
			HashSet<string> ids = new HashSet<string>();
			for (int i = 0; i < count; i++)
			{
				ids.Add(p.readString(body));
			}
			List<Ally> allies = session.Account.Allies.Where(a => a.GameCenterId != null && ids.Contains(a.GameCenterId)).ToList();
			session.Send(SM_GAMECENTER_FRIENDS, b =>
			{
				p.writeShort(b, allies.Count);
				foreach (Ally ally in allies)
				{
					p.writeString(b, ally.GameCenterId);
					WriteFbAlly(p, b, ally);
				}
			});
		}
	}

	/// <summary>
	/// Another player the account is allied with. GameCenterId: set for a Game Center friend.
	/// </summary>
	public class Ally
	{
		public long UserId;
		public PlatformType PlatformType;
		public string Name;
		public bool Online;
		public byte Level;
		public int Bp;
		public long LastApGiftTime;
		public string GameCenterId;
	}
}
