// Stand-in for the game's server: the admin console, missions, the quest, the leaderboards and the
// slot machine, answered from the account (missions from the shipped StaticData/missions.xml).
using System;
using System.Collections.Generic;
using System.Linq;
using System.Xml.Linq;
using CalvoTra.DuelingBlades.Account;
using CalvoTra.DuelingBlades.Network;
using CalvoTra.DuelingBlades.Rank;
using CalvoTra.UnityCommons.Network.Buffer;

namespace GameServer
{
	public static partial class Handlers
	{
		public const int CM_ADMIN_COMMAND = 18;
		public const int CM_REQUEST_LEADERBOARD_PAGE = 34;
		public const int CM_VIEWED_NEW_MISSIONS = 51;
		public const int CM_QUEST_STATUS = 56;
		public const int CM_QUEST_TAPPED = 57;
		public const int CM_QUEST_SHUFFLE = 64;
		public const int CM_QUEST_ENCOUNTER_WITH_DIAMONDS = 65;
		public const int CM_SLOT_MACHINE_SETTINGS = 66;
		public const int CM_SLOT_MACHINE_SPIN = 67;

		public const int SM_SET_ACCESS_LEVEL = 20;
		public const int SM_ADMIN_CONSOLE_MSG = 21;
		public const int SM_UPDATE_MISSION = 30;
		public const int SM_COMPLETE_MISSION = 31;
		public const int SM_LEADERBOARD_INFO = 33;
		public const int SM_SLOT_MACHINE_SETTINGS = 53;
		public const int SM_SLOT_MACHINE_SPIN_RESULT = 54;

		/// <summary>
		/// Entries in one leaderboard page (the client's RankServiceImpl.PLAYERS_PER_REQUEST).
		/// </summary>
		public const int LeaderboardPageSize = 60;

		// The slot machine's prices in diamonds and the free spins a day.
		public const int SlotSpinCost = 2;
		public const int SlotUberSpinCost = 5;
		public const int SlotFreeSpinsPerDay = 1;

		// RewardPD's flag bits.
		private const int RewardAp = 1 << 0, RewardDiamonds = 1 << 1, RewardGold = 1 << 3, RewardSpin = 1 << 5;

		/// <summary>
		/// What a spin pays, in turn: the kind (a RewardPD flag) and the amount; an uber spin pays
		/// ten times as much.
		/// </summary>
		private static readonly int[][] SlotRewards = { new[] { RewardGold, 50 }, new[] { RewardAp, 10 }, new[] { RewardDiamonds, 1 }, new[] { RewardSpin, 1 } };

		private static readonly bool progressHandlers = Register(() =>
		{
			Add(CM_ADMIN_COMMAND, AdminCommand);
			Add(CM_REQUEST_LEADERBOARD_PAGE, LeaderboardPage);
			Add(CM_VIEWED_NEW_MISSIONS, (session, body) => session.Account.ActiveMissions.ForEach(mission => mission.New = false));
			Add(CM_QUEST_STATUS, (session, body) => SendQuestStatus(session));
			Add(CM_QUEST_TAPPED, (session, body) => session.Account.QuestChallengerToFightRevealed = true);
			Add(CM_QUEST_SHUFFLE, QuestShuffle);
			Add(CM_QUEST_ENCOUNTER_WITH_DIAMONDS, QuestEncounterWithDiamonds);
			Add(CM_SLOT_MACHINE_SETTINGS, (session, body) => session.Send(SM_SLOT_MACHINE_SETTINGS, b => WriteSlotMachineSettings(session.Protocol, b, session.Account)));
			Add(CM_SLOT_MACHINE_SPIN, SlotMachineSpin);
		});

		/// <summary>
		/// Sets the account's access level and tells every connected client (SM_SET_ACCESS_LEVEL).
		/// </summary>
		public static void SetAccessLevel(StandInServer server, AccessLevel level)
		{
			server.Account.AccessLevel = level;
			ProtocolImpl p = new ProtocolImpl();
			server.SendToAll(SM_SET_ACCESS_LEVEL, b => p.writeByte(b, (int) level));
		}

		// ---- Admin console ----

		/// <summary>
		/// One console line, answered with SM_ADMIN_CONSOLE_MSG; only an ADMIN account's lines run.
		/// </summary>
		private static void AdminCommand(Session session, ByteBuffer body)
		{
			string line = session.Protocol.readString(body).Trim();
			string answer = session.Account.AccessLevel == AccessLevel.ADMIN ? RunAdminCommand(session, line) : "Access denied: " + line;
			session.Send(SM_ADMIN_CONSOLE_MSG, b => session.Protocol.writeString(b, answer));
		}

		private static string RunAdminCommand(Session session, string line)
		{
			Account account = session.Account;
			string[] args = line.Split(new[] { ' ' }, StringSplitOptions.RemoveEmptyEntries);
			int number;
			switch (args.Length > 0 ? args[0] : "")
			{
				case "list":
					return "Commands: list, echo TEXT, gold AMOUNT, ap AMOUNT, diamonds AMOUNT, mission ID";
				case "echo":
					return line.Substring(4).Trim();
				case "gold":
				case "ap":
				case "diamonds":
					if (args.Length < 2 || !int.TryParse(args[1], out number))
					{
						return "Usage: " + args[0] + " AMOUNT";
					}
					if (args[0] == "gold")
					{
						account.Gold = Math.Max(0, account.Gold + number);
					}
					else if (args[0] == "ap")
					{
						account.Ap = Math.Max(0, account.Ap + number);
					}
					else
					{
						account.Diamonds = Math.Max(0, account.Diamonds + number);
					}
					SendCharacterUpdate(session, ap: args[0] == "ap", gold: args[0] == "gold", diamonds: args[0] == "diamonds");
					return "Gold " + account.Gold + ", AP " + account.Ap + ", diamonds " + account.Diamonds;
				case "mission":
					if (args.Length < 2 || !int.TryParse(args[1], out number))
					{
						return "Usage: mission ID";
					}
					return AdvanceMission(session, number);
				default:
					return "Unknown command '" + args.FirstOrDefault() + "'; type 'list' for the commands.";
			}
		}

		// ---- Missions ----

		private static XElement MissionXml(int missionId)
		{
			return StaticData("missions").Elements("mission").FirstOrDefault(m => (int) m.Attribute("id") == missionId);
		}

		/// <summary>
		/// One success on the first unfinished objective of an active mission: SM_UPDATE_MISSION,
		/// or, with every objective done, the mission completes (CompleteMission).
		/// </summary>
		public static string AdvanceMission(Session session, int missionId)
		{
			ActiveMission mission = session.Account.ActiveMissions.Find(m => m.MissionId == missionId);
			if (mission == null)
			{
				return "Mission " + missionId + " is not active.";
			}
			int[] needed = MissionXml(missionId).Element("objectives").Elements("objective").Select(o => (int) o.Attribute("completions")).ToArray();
			int objective = 0;
			for (int i = 0; i < needed.Length; i++)
			{
				if (mission.Status[i] < needed[i])
				{
					objective = i;
					break;
				}
			}
			mission.Status[objective]++;
			if (Enumerable.Range(0, needed.Length).All(i => mission.Status[i] >= needed[i]))
			{
				CompleteMission(session, mission);
				return "Mission " + missionId + " completed.";
			}
			ProtocolImpl p = session.Protocol;
			session.Send(SM_UPDATE_MISSION, b => WriteActiveMission(p, b, mission));
			return "Mission " + missionId + ": objective " + (objective + 1) + " at " + mission.Status[objective] + "/" + needed[objective];
		}

		/// <summary>
		/// The rewards (SM_CHARACTER_UPDATE), SM_COMPLETE_MISSION with the completions so far, and
		/// the missions this makes eligible start on the account (the client starts them itself).
		/// </summary>
		private static void CompleteMission(Session session, ActiveMission mission)
		{
			Account account = session.Account;
			account.ActiveMissions.Remove(mission);
			CompletedMission completed = account.CompletedMissions.Find(m => m.MissionId == mission.MissionId);
			if (completed == null)
			{
				completed = new CompletedMission { MissionId = mission.MissionId };
				account.CompletedMissions.Add(completed);
			}
			completed.Completions++;
			foreach (XElement reward in MissionXml(mission.MissionId).Element("rewards").Elements("reward"))
			{
				int amount = (int) reward.Attribute("amount");
				if ((string) reward.Attribute("type") == "GOLD")
				{
					account.Gold += amount;
				}
				else if ((string) reward.Attribute("type") == "XP")
				{
					account.Exp += amount;
				}
			}
			SendCharacterUpdate(session, gold: true, exp: true);
			ProtocolImpl p = session.Protocol;
			byte completions = completed.Completions;
			session.Send(SM_COMPLETE_MISSION, b =>
			{
				p.writeInt(b, mission.MissionId);
				p.writeByte(b, completions);
			});
			foreach (XElement template in StaticData("missions").Elements("mission"))
			{
				int id = (int) template.Attribute("id");
				if (IsMissionEligible(account, template))
				{
					account.ActiveMissions.Add(new ActiveMission { MissionId = id, New = true, Status = new byte[template.Element("objectives").Elements().Count()] });
				}
			}
		}

		/// <summary>
		/// The client's rule (MissionServiceImpl.checkNewStartMissions): not active, not at its
		/// completion limit, and with requirements, all met (a minimum level; a mission completed
		/// exactly that many times).
		/// </summary>
		public static bool IsMissionEligible(Account account, XElement template)
		{
			int id = (int) template.Attribute("id");
			CompletedMission completed = account.CompletedMissions.Find(m => m.MissionId == id);
			if (account.ActiveMissions.Exists(m => m.MissionId == id) || (completed != null && completed.Completions == (int) template.Attribute("max_completions")))
			{
				return false;
			}
			List<XElement> requirements = template.Elements("requirements").Elements("requirement").ToList();
			return requirements.Count > 0 && requirements.All(r => (string) r.Attribute("type") == "MIN_LEVEL"
				? account.Level >= (int) r.Attribute("level")
				: account.CompletedMissions.Exists(m => m.MissionId == (int) r.Attribute("mission_id") && m.Completions == (int) r.Attribute("amount")));
		}

		/// <summary>
		/// ActiveMissionPacketData's readMe order: id, new, status count and bytes.
		/// </summary>
		private static void WriteActiveMission(ProtocolImpl p, ByteBuffer b, ActiveMission mission)
		{
			p.writeInt(b, mission.MissionId);
			p.writeBool(b, mission.New);
			p.writeShort(b, mission.Status.Length);
			p.writeBytes(b, mission.Status);
		}

		// ---- Quest ----

		/// <summary>
		/// SM_QUEST_STATUS: QuestState's readMe order.
		/// </summary>
		public static void SendQuestStatus(Session session)
		{
			ProtocolImpl p = session.Protocol;
			Account account = session.Account;
			session.Send(SM_QUEST_STATUS, b =>
			{
				p.writeByte(b, account.QuestLastUnlockedChallengerForPractice);
				p.writeByte(b, account.QuestChallengerToUnlock);
				p.writeInt(b, account.QuestWinsToUnlock);
				p.writeByte(b, account.QuestChallengerToFight);
				p.writeBool(b, account.QuestChallengerToFightRevealed);
			});
		}

		/// <summary>
		/// As the client's QuestService.CanShuffle allows (nothing left to unlock, or the card
		/// revealed with more than one win to go): the next challenger unlocked for practice after
		/// the current one, hidden again.
		/// </summary>
		private static void QuestShuffle(Session session, ByteBuffer body)
		{
			Account account = session.Account;
			bool canShuffle = account.QuestChallengerToUnlock == 0 || (account.QuestChallengerToFightRevealed && account.QuestWinsToUnlock > 1);
			int unlocked = Math.Max((int) account.QuestLastUnlockedChallengerForPractice, 1);
			if (canShuffle && unlocked > 1)
			{
				account.QuestChallengerToFight = (byte) (account.QuestChallengerToFight % unlocked + 1);
				account.QuestChallengerToFightRevealed = false;
			}
			SendQuestStatus(session);
		}

		/// <summary>
		/// The wins still needed but one, in diamonds (the quest window's price): the challenger to
		/// unlock becomes the one to fight, one win away.
		/// </summary>
		private static void QuestEncounterWithDiamonds(Session session, ByteBuffer body)
		{
			Account account = session.Account;
			int cost = account.QuestWinsToUnlock - 1;
			if (account.QuestChallengerToUnlock != 0 && cost > 0 && account.Diamonds >= cost)
			{
				account.Diamonds -= cost;
				account.QuestWinsToUnlock = 1;
				account.QuestChallengerToFight = account.QuestChallengerToUnlock;
				account.QuestChallengerToFightRevealed = true;
				SendCharacterUpdate(session, diamonds: true);
			}
			SendQuestStatus(session);
		}

		// ---- Leaderboards ----

		/// <summary>
		/// The account's character and the other ranked players, best first: the world board by
		/// BP, the weekly board by this week's BP; no other board is kept by the server.
		/// </summary>
		public static List<RankedPlayer> Board(Account account, RankInfoType type)
		{
			List<RankedPlayer> board = new List<RankedPlayer>(account.RankedPlayers);
			if (type != RankInfoType.WORLD && type != RankInfoType.WEEKLY)
			{
				return new List<RankedPlayer>();
			}
			board.Add(new RankedPlayer
			{
				Name = account.Name, Bp = account.BattlePoints, WeeklyBp = account.WeeklyBattlePoints, Level = account.Level,
				WinPercentage = (byte) (account.Battles == 0 ? 0 : account.Wins * 100 / account.Battles)
			});
			return board.OrderByDescending(player => type == RankInfoType.WORLD ? player.Bp : player.WeeklyBp).ToList();
		}

		/// <summary>
		/// The account's character's rank (1 first) on a board.
		/// </summary>
		public static long RankOf(Account account, RankInfoType type)
		{
			return Board(account, type).FindIndex(player => player.Name == account.Name) + 1;
		}

		/// <summary>
		/// SM_LEADERBOARD_INFO: the page asked for (LeaderboardPageSize entries from index times
		/// that), each TopRankInfo in its readMe order, then the time the boards were made.
		/// </summary>
		private static void LeaderboardPage(Session session, ByteBuffer body)
		{
			ProtocolImpl p = session.Protocol;
			Account account = session.Account;
			RankInfoType type = (RankInfoType) p.readEnum(body, typeof(RankInfoType));
			byte index = p.readByte(body);
			List<RankedPlayer> page = Board(account, type).Skip(index * LeaderboardPageSize).Take(LeaderboardPageSize).ToList();
			int first = index * LeaderboardPageSize + 1;
			session.Send(SM_LEADERBOARD_INFO, b =>
			{
				p.writeByte(b, (int) type);
				p.writeByte(b, index);
				p.writeShort(b, page.Count);
				for (int i = 0; i < page.Count; i++)
				{
					p.writeShort(b, first + i);
					p.writeString(b, page[i].Name);
					p.writeInt(b, page[i].Bp);
					p.writeByte(b, page[i].Level);
					p.writeByte(b, page[i].WinPercentage);
				}
				p.writeLong(b, DateTimeOffset.UtcNow.ToUnixTimeMilliseconds());
			});
		}

		// ---- Slot machine ----

		/// <summary>
		/// SlotMachineSettings' readMe order: free spins left today, the prices, the win streak,
		/// then the appearance ids the reels show (none).
		/// </summary>
		public static void WriteSlotMachineSettings(ProtocolImpl p, ByteBuffer b, Account account)
		{
			p.writeInt(b, account.SlotFreeSpins);
			p.writeInt(b, SlotSpinCost);
			p.writeInt(b, SlotUberSpinCost);
			p.writeInt(b, account.CurrentStreak);
			p.writeShort(b, 0);
		}

		/// <summary>
		/// The uber flag. Paid in the client's order: an uber spin in diamonds; else a free spin,
		/// a stored spin, then diamonds. The reward (the next of SlotRewards) is credited and sent
		/// as RewardPD after the result; the changed fields follow in SM_CHARACTER_UPDATE.
		/// </summary>
		private static void SlotMachineSpin(Session session, ByteBuffer body)
		{
			ProtocolImpl p = session.Protocol;
			Account account = session.Account;
			bool uber = p.readBool(body);
			bool spins = false, diamonds = false;
			CalvoTra.DuelingBlades.SlotMachine.SlotMachineSpinResultType result = CalvoTra.DuelingBlades.SlotMachine.SlotMachineSpinResultType.SUCCESS;
			if (uber)
			{
				if (account.Diamonds >= SlotUberSpinCost)
				{
					account.Diamonds -= SlotUberSpinCost;
					diamonds = true;
				}
				else
				{
					result = CalvoTra.DuelingBlades.SlotMachine.SlotMachineSpinResultType.NOT_ENOUGH_DIAMONDS_FOR_UBER_SPIN;
				}
			}
			else if (account.SlotFreeSpins > 0)
			{
				account.SlotFreeSpins--;
			}
			else if (account.SlotMachineSpins > 0)
			{
				account.SlotMachineSpins--;
				spins = true;
			}
			else if (account.Diamonds >= SlotSpinCost)
			{
				account.Diamonds -= SlotSpinCost;
				diamonds = true;
			}
			else
			{
				result = CalvoTra.DuelingBlades.SlotMachine.SlotMachineSpinResultType.NOT_ENOUGH_DIAMONDS_FOR_RESPIN;
			}

			int kind = 0, amount = 0;
			bool ap = false, gold = false;
			if (result == CalvoTra.DuelingBlades.SlotMachine.SlotMachineSpinResultType.SUCCESS)
			{
				int[] reward = SlotRewards[account.SlotSpinsDone++ % SlotRewards.Length];
				kind = reward[0];
				amount = reward[1] * (uber ? 10 : 1);
				switch (kind)
				{
					case RewardGold: account.Gold += amount; gold = true; break;
					case RewardAp: account.Ap += amount; ap = true; break;
					case RewardDiamonds: account.Diamonds += amount; diamonds = true; break;
					case RewardSpin: account.SlotMachineSpins += amount; spins = true; break;
				}
			}
			session.Send(SM_SLOT_MACHINE_SPIN_RESULT, b =>
			{
				p.writeByte(b, (int) result);
				p.writeByte(b, kind);
				if (kind != 0)
				{
					p.writeInt(b, amount);
				}
			});
			if (ap || gold || diamonds || spins)
			{
				SendCharacterUpdate(session, ap: ap, gold: gold, diamonds: diamonds, spins: spins);
			}
		}
	}

	/// <summary>
	/// Another character on the server, as the leaderboards show it.
	/// </summary>
	public class RankedPlayer
	{
		public string Name;
		public int Bp;
		public int WeeklyBp;
		public byte Level;
		public byte WinPercentage;
	}
}
