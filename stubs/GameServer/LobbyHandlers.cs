// Stand-in for the game's server: the battle lobby. It seats the account's player and an opponent
// (an NPC challenger, a stand-in player found by quick battle, or the ally asked to duel), takes
// the battlefield, ready, chat, kick and quit, and hands the start to StartBattle
// (BattleHandlers.cs); not the real server's matchmaking.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using System.Xml.Linq;
using CalvoTra.DuelingBlades.BattleLobby;
using CalvoTra.DuelingBlades.BattleRoom;
using CalvoTra.DuelingBlades.Facebook;
using CalvoTra.DuelingBlades.Network;
using CalvoTra.DuelingBlades.Player;
using CalvoTra.DuelingBlades.Player.PacketData;
using CalvoTra.Duelingblades.Chat;
using CalvoTra.UnityCommons.Network.Buffer;

namespace GameServer
{
	/// <summary>
	/// The lobby the account sits in. Position 0 is the room master.
	/// </summary>
	public class LobbyState
	{
		public BattleType Type = BattleType.NORMAL;
		public int BattleFieldId = 1;
		public byte PlayerPosition;
		public bool PlayerReady;
		/// <summary>
		/// The NPC challenger's template id (npc_templates.xml) for an NPC battle; 0 for a player.
		/// </summary>
		public int OpponentNpcId;
		/// <summary>
		/// The second player; null for an NPC battle, or once kicked or gone.
		/// </summary>
		public LobbyOpponent Opponent;
		public byte OpponentPosition = 1;
		public bool OpponentReady;

		public bool PlayerIsMaster { get { return PlayerPosition == 0; } }
	}

	/// <summary>
	/// A second player in the lobby, as the server describes it to the client.
	/// </summary>
	public class LobbyOpponent
	{
		public long UserId;
		public PlatformType PlatformType;
		public string Name;
		public bool IsMale;
		public PlayerClass PlayerClass = PlayerClass.NOVICE;
		public byte Level = 1;
		public int BattlePoints;
		public int CurrentStreak;
		/// <summary>
		/// Worn items: template id and appearance id.
		/// </summary>
		public List<int[]> Worn = new List<int[]>();
		public List<int> SkillIds = new List<int>();

		public PlayerId Id { get { return new PlayerId(UserId, PlatformType, ""); } }
	}

	public static partial class Handlers
	{
		public const int CM_QUICK_BATTLE = 5;
		public const int CM_JOIN_LOBBY = 6;
		public const int CM_SEND_CHAT_MESSAGE = 10;
		public const int CM_QUIT_LOBBY = 11;
		public const int CM_KICK_ANOTHER_PLAYER_FROM_LOBBY = 12;
		public const int CM_REQUEST_LOBBY_READY = 13;
		public const int CM_REQUEST_START_BATTLE = 14;
		public const int CM_SELECT_BATTLE_FIELD = 17;
		public const int CM_REQUEST_CHALLENGER = 28;
		public const int CM_REQUEST_ALLY_DUEL = 35;
		public const int CM_CANCEL_QUICK_BATTLE = 53;
		public const int CM_REQUEST_LOBBY_STATS = 55;

		public const int SM_LOBBY_INFO = 6;
		public const int SM_CHAT_MESSAGE = 10;
		public const int SM_QUIT_FROM_LOBBY = 11;
		public const int SM_LOBBY_PLAYER_READY = 12;
		public const int SM_SELECT_BATTLE_FIELD = 19;
		public const int SM_LOBBY_STATS_NEW = 51;

		// SM_CHAT_MESSAGE's message types in the lobby (LobbyController.BattleLobbyMessageReceived).
		private const byte ChatMessage = 0;
		private const byte KickNotice = 2;

		/// <summary>
		/// How long a quick battle search waits before the stand-in opponent is found; a
		/// CM_CANCEL_QUICK_BATTLE within it ends the search.
		/// </summary>
		public static int QuickBattleMatchDelayMs = 300;

		private static readonly bool lobbyHandlers = Register(() =>
		{
			Add(CM_QUICK_BATTLE, QuickBattle);
			Add(CM_CANCEL_QUICK_BATTLE, (session, body) => session.Account.SearchingQuickBattle = false);
			Add(CM_REQUEST_CHALLENGER, RequestChallenger);
			Add(CM_REQUEST_ALLY_DUEL, RequestAllyDuel);
			Add(CM_JOIN_LOBBY, (session, body) => { if (session.Account.Lobby != null) SendLobbyInfo(session, true); });
			Add(CM_REQUEST_LOBBY_STATS, LobbyStats);
			Add(CM_SELECT_BATTLE_FIELD, SelectBattleField);
			Add(CM_REQUEST_LOBBY_READY, LobbyReady);
			Add(CM_REQUEST_START_BATTLE, RequestStartBattle);
			Add(CM_QUIT_LOBBY, QuitLobby);
			Add(CM_SEND_CHAT_MESSAGE, SendChatMessage);
			Add(CM_KICK_ANOTHER_PLAYER_FROM_LOBBY, KickFromLobby);
		});

		/// <summary>
		/// The stand-in player that quick battle finds: a novice waiting in a room of its own, so
		/// it is the room's master and ready; the account joins at position 1.
		/// </summary>
		public static LobbyOpponent QuickBattleOpponent()
		{
			LobbyOpponent rival = new LobbyOpponent { UserId = 2, PlatformType = PlatformType.DEVEVELOPER_TESTING, Name = "Rival", IsMale = false, Level = 3, BattlePoints = 120, CurrentStreak = 2 };
			rival.Worn.Add(new[] { 201, 201 });
			rival.Worn.Add(new[] { 401, 401 });
			rival.Worn.Add(new[] { 1101, 1201 });
			rival.Worn.Add(new[] { 1201, 1401 });
			rival.Worn.Add(new[] { 1001, 1001 });
			rival.SkillIds.Add(10001);
			return rival;
		}

		/// <summary>
		/// The search starts; after QuickBattleMatchDelayMs, unless cancelled, the stand-in
		/// opponent's room is joined and the lobby screen loads.
		/// </summary>
		private static void QuickBattle(Session session, ByteBuffer body)
		{
			Account account = session.Account;
			account.SearchingQuickBattle = true;
			Timer timer = null;
			timer = new Timer(state =>
			{
				lock (account)
				{
					if (account.SearchingQuickBattle)
					{
						account.SearchingQuickBattle = false;
						account.Lobby = new LobbyState { Type = BattleType.NORMAL, PlayerPosition = 1, Opponent = QuickBattleOpponent(), OpponentPosition = 0, OpponentReady = true };
						SendLobbyInfo(session, true);
					}
				}
				timer.Dispose();
			}, null, Timeout.Infinite, Timeout.Infinite);
			timer.Change(QuickBattleMatchDelayMs, Timeout.Infinite);
		}

		/// <summary>
		/// Challenger id and practice flag: the challenger's NPC (challengers.xml) is the
		/// opponent. An NPC battle has no lobby screen: SM_LOBBY_INFO seats the player alone and
		/// ready without loading the lobby level, then the battle starts.
		/// </summary>
		private static void RequestChallenger(Session session, ByteBuffer body)
		{
			ProtocolImpl p = session.Protocol;
			byte challengerId = p.readByte(body);
			bool practice = p.readBool(body);
			XElement challenger = StaticData("challengers").Elements("challenger").FirstOrDefault(e => (int) e.Attribute("challenger_id") == challengerId);
			if (challenger == null)
			{
				return;
			}
			session.Account.Lobby = new LobbyState
			{
				Type = practice ? BattleType.PLAYER_VS_NPC_PRACTICE : BattleType.PLAYER_VS_NPC_CHALLENGE,
				PlayerReady = true,
				OpponentNpcId = (int) challenger.Attribute("npc_id")
			};
			SendLobbyInfo(session, false);
			StartBattle(session);
		}

		/// <summary>
		/// The ally's PlayerId: one of the account's allies accepts at once and comes with its own
		/// name, level and BP (in the stand-in rival's looks); the account asked, so it is the room's
		/// master. Anyone else gets no answer.
		/// </summary>
		private static void RequestAllyDuel(Session session, ByteBuffer body)
		{
			PlayerId allyId = session.Protocol.readPacketData<PlayerId>(body);
			Ally known = session.Account.Allies.FirstOrDefault(a => a.UserId == allyId.PlatformId && a.PlatformType == allyId.PlatformType);
			if (known == null)
			{
				return;
			}
			LobbyOpponent ally = QuickBattleOpponent();
			ally.UserId = known.UserId;
			ally.PlatformType = known.PlatformType;
			ally.Name = known.Name;
			ally.Level = known.Level;
			ally.BattlePoints = known.Bp;
			ally.CurrentStreak = 0;
			session.Account.Lobby = new LobbyState { Type = BattleType.NORMAL, Opponent = ally };
			SendLobbyInfo(session, true);
		}

		/// <summary>
		/// SM_LOBBY_INFO: battlefield, whether the client loads the lobby screen, the members
		/// (position, ready, OpponentCharacterInfo) and the reward modifier.
		/// </summary>
		private static void SendLobbyInfo(Session session, bool loadLobbyLevel)
		{
			ProtocolImpl p = session.Protocol;
			Account account = session.Account;
			LobbyState lobby = account.Lobby;
			session.Send(SM_LOBBY_INFO, b =>
			{
				p.writeByte(b, lobby.BattleFieldId);
				p.writeBool(b, loadLobbyLevel);
				p.writeShort(b, lobby.Opponent != null ? 2 : 1);
				// In position order: the master first.
				bool opponentFirst = lobby.Opponent != null && lobby.OpponentPosition < lobby.PlayerPosition;
				if (opponentFirst)
				{
					WriteOpponentMember(p, b, lobby);
				}
				p.writeByte(b, lobby.PlayerPosition);
				p.writeBool(b, lobby.PlayerReady);
				List<int> skillIds = account.EquippedSkills.Where(s => s.PlayerClass == account.PlayerClass).Select(s => s.SkillId).ToList();
				WriteOpponentCharacterInfo(p, b, skillIds, new PlayerId(account.UserId, account.PlatformType, ""), account.PlayerClass,
					account.Level, account.BattlePoints, WornItems(account), account.Name, account.IsMale);
				if (lobby.Opponent != null && !opponentFirst)
				{
					WriteOpponentMember(p, b, lobby);
				}
				p.writeFloat(b, 1f);
			});
		}

		private static void WriteOpponentMember(ProtocolImpl p, ByteBuffer b, LobbyState lobby)
		{
			LobbyOpponent o = lobby.Opponent;
			p.writeByte(b, lobby.OpponentPosition);
			p.writeBool(b, lobby.OpponentReady);
			WriteOpponentCharacterInfo(p, b, o.SkillIds, o.Id, o.PlayerClass, o.Level, o.BattlePoints, o.Worn, o.Name, o.IsMale);
		}

		/// <summary>
		/// OpponentCharacterInfo in its readMe order: equipped skill ids, then CharacterInfo.
		/// </summary>
		private static void WriteOpponentCharacterInfo(ProtocolImpl p, ByteBuffer b, List<int> skillIds, PlayerId id, PlayerClass playerClass,
			byte level, int battlePoints, List<int[]> worn, string name, bool isMale)
		{
			p.writeShort(b, skillIds.Count);
			foreach (int skillId in skillIds)
			{
				p.writeInt(b, skillId);
			}
			WriteCharacterInfo(p, b, id, playerClass, level, battlePoints, worn, name, isMale);
		}

		/// <summary>
		/// SM_LOBBY_STATS_NEW: reward modifier, battles against this opponent in the last 24
		/// hours (Account.BattlesAgainst24h), the opponent's level, BP and streak.
		/// </summary>
		private static void LobbyStats(Session session, ByteBuffer body)
		{
			ProtocolImpl p = session.Protocol;
			Account account = session.Account;
			LobbyOpponent opponent = account.Lobby != null ? account.Lobby.Opponent : null;
			if (account.Lobby == null)
			{
				return;
			}
			int sameOpponentCount = 0;
			if (opponent != null)
			{
				account.BattlesAgainst24h.TryGetValue(opponent.UserId, out sameOpponentCount);
			}
			session.Send(SM_LOBBY_STATS_NEW, b =>
			{
				p.writeFloat(b, 1f);
				p.writeInt(b, sameOpponentCount);
				p.writeByte(b, opponent != null ? opponent.Level : 0);
				p.writeInt(b, opponent != null ? opponent.BattlePoints : 0);
				p.writeInt(b, opponent != null ? opponent.CurrentStreak : 0);
			});
		}

		/// <summary>
		/// The master's choice of a field of battle_fields.xml: both players unready, then
		/// SM_SELECT_BATTLE_FIELD. Anything else is refused with the lobby as it is.
		/// </summary>
		private static void SelectBattleField(Session session, ByteBuffer body)
		{
			Account account = session.Account;
			int battleFieldId = session.Protocol.readByte(body);
			LobbyState lobby = account.Lobby;
			if (lobby == null)
			{
				return;
			}
			bool known = StaticData("battle_fields").Elements("battle_field").Any(e => (int) e.Attribute("id") == battleFieldId);
			if (!lobby.PlayerIsMaster || !known)
			{
				SendLobbyInfo(session, true);
				return;
			}
			lobby.BattleFieldId = battleFieldId;
			lobby.PlayerReady = lobby.OpponentReady = false;
			session.Send(SM_SELECT_BATTLE_FIELD, b => session.Protocol.writeByte(b, battleFieldId));
		}

		/// <summary>
		/// The player is ready: SM_LOBBY_PLAYER_READY for it, and the stand-in opponent follows
		/// with its own. Where the opponent is the master, it then starts the battle.
		/// </summary>
		private static void LobbyReady(Session session, ByteBuffer body)
		{
			Account account = session.Account;
			LobbyState lobby = account.Lobby;
			if (lobby == null)
			{
				return;
			}
			lobby.PlayerReady = true;
			SendPlayerReady(session, new PlayerId(account.UserId, account.PlatformType, ""));
			if (lobby.Opponent != null && !lobby.OpponentReady)
			{
				lobby.OpponentReady = true;
				SendPlayerReady(session, lobby.Opponent.Id);
			}
			if (lobby.Opponent != null && !lobby.PlayerIsMaster)
			{
				StartBattle(session);
			}
		}

		private static void SendPlayerReady(Session session, PlayerId playerId)
		{
			session.Send(SM_LOBBY_PLAYER_READY, b => session.Protocol.writePacketData(b, playerId));
		}

		/// <summary>
		/// The master with both players ready starts the battle (StartBattle); else the lobby
		/// info is sent again, unchanged.
		/// </summary>
		private static void RequestStartBattle(Session session, ByteBuffer body)
		{
			LobbyState lobby = session.Account.Lobby;
			if (lobby == null)
			{
				return;
			}
			if (lobby.PlayerIsMaster && lobby.Opponent != null && lobby.PlayerReady && lobby.OpponentReady)
			{
				StartBattle(session);
			}
			else
			{
				SendLobbyInfo(session, true);
			}
		}

		/// <summary>
		/// The account leaves: SM_QUIT_FROM_LOBBY QUIT; the lobby is gone.
		/// </summary>
		private static void QuitLobby(Session session, ByteBuffer body)
		{
			session.Account.Lobby = null;
			session.Send(SM_QUIT_FROM_LOBBY, b => session.Protocol.writeByte(b, (int) LobbyQuitReason.QUIT));
		}

		/// <summary>
		/// The last CM_SEND_CHAT_MESSAGE taken: its chat type and text.
		/// </summary>
		public static KeyValuePair<ChatType, string> LastChatReceived;

		/// <summary>
		/// Chat type and text: the message comes back to the lobby (or the battlefield) as
		/// SM_CHAT_MESSAGE from the account's character.
		/// </summary>
		private static void SendChatMessage(Session session, ByteBuffer body)
		{
			ProtocolImpl p = session.Protocol;
			ChatType chatType = (ChatType) p.readByte(body);
			string message = p.readString(body);
			LastChatReceived = new KeyValuePair<ChatType, string>(chatType, message);
			SendChat(session, chatType, ChatMessage, message, session.Account.Name);
		}

		private static void SendChat(Session session, ChatType chatType, byte msgType, string message, string senderName)
		{
			ProtocolImpl p = session.Protocol;
			session.Send(SM_CHAT_MESSAGE, b =>
			{
				p.writeByte(b, (int) chatType);
				p.writeByte(b, msgType);
				p.writeString(b, message);
				p.writeString(b, senderName);
			});
		}

		/// <summary>
		/// The master kicks the opponent: a kick notice naming it, then the lobby without it.
		/// Anyone else, or another id, is refused with the lobby as it is.
		/// </summary>
		private static void KickFromLobby(Session session, ByteBuffer body)
		{
			PlayerId kicked = session.Protocol.readPacketData<PlayerId>(body);
			LobbyState lobby = session.Account.Lobby;
			if (lobby == null)
			{
				return;
			}
			if (lobby.PlayerIsMaster && lobby.Opponent != null && lobby.Opponent.Id == kicked)
			{
				string name = lobby.Opponent.Name;
				lobby.Opponent = null;
				lobby.OpponentReady = false;
				SendChat(session, ChatType.LOBBY, KickNotice, name, "");
			}
			SendLobbyInfo(session, true);
		}
	}
}
