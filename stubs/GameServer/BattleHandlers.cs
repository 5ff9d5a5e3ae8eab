// Stand-in for the game's server: the battle. It seats the account's player and the lobby's
// opponent (an NPC challenger, the ally or the quick battle's rival) on the battlefield, answers
// ready and each turn with the actions that were sent plus the opponent's, hits and damage from
// the templates; not the real server's battle.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Xml.Linq;
using CalvoTra.DuelingBlades.BattleRoom;
using CalvoTra.DuelingBlades.BattleRoom.PacketData;
using CalvoTra.DuelingBlades.DataContainers;
using CalvoTra.DuelingBlades.Network;
using CalvoTra.DuelingBlades.Player;
using CalvoTra.DuelingBlades.Player.Action;
using CalvoTra.DuelingBlades.Player.Items;
using CalvoTra.DuelingBlades.Player.PacketData;
using CalvoTra.DuelingBlades.Skills;
using CalvoTra.UnityCommons.Network.Buffer;

namespace GameServer
{
	/// <summary>
	/// One side of the battle as the server keeps it.
	/// </summary>
	public class Fighter
	{
		public byte Index;
		/// <summary>
		/// 0 for a player; else the NPC template.
		/// </summary>
		public int NpcId;
		/// <summary>
		/// The other player as the lobby holds it (the ally or the quick battle's rival); null for
		/// the account's player and an NPC.
		/// </summary>
		public LobbyOpponent Character;
		public PlayerClass PlayerClass;
		public short Hp, MaxHp;
		public short Ep;
		public byte MaxEp = 100;
		public float MoveDistance = 5f;
		public float X, Z;
		public short R;

		public BattleFieldMemberPacketData ToPacketData()
		{
			return new BattleFieldMemberPacketData
			{
				BattlefieldCharIndex = Index, CurrentHp = Hp, MaxHp = MaxHp, CurrentEp = Ep, MaxEp = MaxEp,
				MoveDistance = MoveDistance, X = X, Z = Z, R = R
			};
		}
	}

	/// <summary>
	/// The battle running for the account: field, turn counters and the two fighters.
	/// </summary>
	public class BattleState
	{
		public int BattleFieldId = 1;
		public BattleType Type = BattleType.PLAYER_VS_NPC_CHALLENGE;
		public byte Turn;
		public byte TurnsLeft = 20;
		public byte ActionChooseTime = 30;
		public Fighter Player, Opponent;
		public bool Ready;
		/// <summary>
		/// What the client sent with its last CM_REGISTER_TURN_REQUESTS: the turn, the flag byte
		/// and the action types in the order written.
		/// </summary>
		public byte LastTurnId, LastFlag;
		public List<PlayerAction> LastActions = new List<PlayerAction>();
		public int LastClashScore = -1;
	}

	/// <summary>
	/// One action of a CM_REGISTER_TURN_REQUESTS: a move's target, or a skill (attack 1, charge 5)
	/// and its direction.
	/// </summary>
	public class PlayerAction
	{
		public ActionType Type;
		public float X, Z;
		public int SkillId;
		public short Direction;
	}

	internal class ResolvedAction
	{
		public PlayerAction Action;
		public SkillResult Result;
		public int Target = -1;
		public int Damage;
	}

	public static partial class Handlers
	{
		public const int CM_REGISTER_TURN_REQUESTS = 15;
		public const int CM_PLAYER_READY = 19;
		public const int CM_CLASH_SCORE = 23;

		public const int SM_GO_TO_BATTLE_FIELD = 13;
		public const int SM_TURN_RESULTS = 14;
		public const int SM_BATTLE_RESULTS = 15;
		public const int SM_BATTLE_FIELD_EVENT = 16;
		public const int SM_START_CLASH = 27;
		public const int SM_CLASH_RESULT = 28;
		public const int SM_BATTLE_FIELD_PLAYER_INFO = 22;
		public const int SM_BATTLE_FIELD_NPC_INFO = 23;

		/// <summary>
		/// The challenger fought when the lobby names none: Bob the Trainer.
		/// </summary>
		private const int DefaultOpponentNpcId = 2001;

		private static readonly bool battleHandlers = Register(() =>
		{
			Add(CM_PLAYER_READY, PlayerReady);
			Add(CM_REGISTER_TURN_REQUESTS, RegisterTurnRequests);
			Add(CM_CLASH_SCORE, ClashScore);
		});

		/// <summary>
		/// Seats the account's player and the opponent on the lobby's battlefield: SM_GO_TO_BATTLE_FIELD,
		/// then SM_BATTLE_FIELD_PLAYER_INFO for the player and the opponent's info. The battle is the
		/// lobby's: its type, field and opponent (its NPC or its other player); without a lobby the
		/// player against Bob on battlefield 1.
		/// </summary>
		public static void StartBattle(Session session)
		{
			ProtocolImpl p = session.Protocol;
			Account account = session.Account;
			BattleState battle = new BattleState();
			LobbyState lobby = account.Lobby;
			if (lobby != null)
			{
				battle.BattleFieldId = lobby.BattleFieldId;
				battle.Type = lobby.Type;
			}
			battle.Player = new Fighter { Index = 0, PlayerClass = account.PlayerClass, X = 0, Z = -5, R = 0 };
			battle.Player.MaxHp = battle.Player.Hp = ClassMaxHp(account.PlayerClass);
			battle.Player.Ep = 50;
			battle.Opponent = new Fighter { Index = 1, X = 0, Z = 5, R = 180 };
			if (lobby != null && lobby.Opponent != null)
			{
				battle.Opponent.Character = lobby.Opponent;
				battle.Opponent.PlayerClass = lobby.Opponent.PlayerClass;
			}
			else
			{
				int npcId = lobby != null && lobby.OpponentNpcId != 0 ? lobby.OpponentNpcId : DefaultOpponentNpcId;
				XElement npc = StaticData("npc_templates").Elements("npc_template").First(e => (int) e.Attribute("id") == npcId);
				battle.Opponent.NpcId = npcId;
				battle.Opponent.PlayerClass = (PlayerClass) Enum.Parse(typeof(PlayerClass), (string) npc.Attribute("player_class"));
			}
			battle.Opponent.MaxHp = battle.Opponent.Hp = ClassMaxHp(battle.Opponent.PlayerClass);
			battle.Opponent.Ep = 50;
			account.Battle = battle;

			session.Send(SM_GO_TO_BATTLE_FIELD, b =>
			{
				p.writeInt(b, battle.BattleFieldId);
				p.writeByte(b, battle.Turn);
				p.writeByte(b, battle.TurnsLeft);
				p.writeByte(b, battle.ActionChooseTime);
				p.writeByte(b, (int) battle.Type);
				p.writeBool(b, false);
				p.writeBool(b, false);
			});
			SendFighters(session);
		}

		/// <summary>
		/// Both fighters' state: a player with its character info, an NPC with its template id.
		/// </summary>
		private static void SendFighters(Session session)
		{
			ProtocolImpl p = session.Protocol;
			Account account = session.Account;
			BattleState battle = account.Battle;
			session.Send(SM_BATTLE_FIELD_PLAYER_INFO, b =>
			{
				p.writePacketData(b, battle.Player.ToPacketData());
				WriteCharacterInfo(p, b, account);
			});
			LobbyOpponent o = battle.Opponent.Character;
			if (o != null)
			{
				session.Send(SM_BATTLE_FIELD_PLAYER_INFO, b =>
				{
					p.writePacketData(b, battle.Opponent.ToPacketData());
					WriteCharacterInfo(p, b, o.Id, o.PlayerClass, o.Level, o.BattlePoints, o.Worn, o.Name, o.IsMale);
				});
				return;
			}
			session.Send(SM_BATTLE_FIELD_NPC_INFO, b =>
			{
				p.writePacketData(b, battle.Opponent.ToPacketData());
				p.writeInt(b, battle.Opponent.NpcId);
			});
		}

		/// <summary>
		/// The account's CharacterInfo.
		/// </summary>
		private static void WriteCharacterInfo(ProtocolImpl p, ByteBuffer b, Account account)
		{
			WriteCharacterInfo(p, b, new PlayerId(account.UserId, account.PlatformType, ""), account.PlayerClass, account.Level, account.BattlePoints,
				WornItems(account), account.Name, account.IsMale);
		}

		/// <summary>
		/// The items the account's class wears (Item.WornAs): template and appearance ids.
		/// </summary>
		private static List<int[]> WornItems(Account account)
		{
			return account.Items.Where(item => item.Slot != EquipSlot.NONE && item.EquippedFor.Contains(item.WornAs(account.PlayerClass)))
				.Select(item => new[] { item.TemplateId, item.AppearanceId }).ToList();
		}

		/// <summary>
		/// CharacterInfo in its readMe order: id, class, level, battle points, worn items (template
		/// and appearance), name and gender.
		/// </summary>
		private static void WriteCharacterInfo(ProtocolImpl p, ByteBuffer b, PlayerId id, PlayerClass playerClass, byte level, int battlePoints,
			List<int[]> worn, string name, bool isMale)
		{
			p.writePacketData(b, id);
			p.writeByte(b, (int) playerClass);
			p.writeByte(b, level);
			p.writeInt(b, battlePoints);
			p.writeShort(b, worn.Count);
			foreach (int[] item in worn)
			{
				p.writeInt(b, item[0]);
				p.writeInt(b, item[1]);
			}
			p.writePacketData(b, new BaseCharacterInfo(name, isMale));
		}

		/// <summary>
		/// CM_PLAYER_READY (the field is loaded): READY_MESSAGE, then the first turn starts.
		/// </summary>
		private static void PlayerReady(Session session, ByteBuffer body)
		{
			BattleState battle = session.Account.Battle;
			if (battle == null)
			{
				return;
			}
			battle.Ready = true;
			SendBattleFieldEvent(session, BattleFieldEvent.READY_MESSAGE);
			SendBattleFieldEvent(session, BattleFieldEvent.START_TURN);
		}

		public static void SendBattleFieldEvent(Session session, BattleFieldEvent battleFieldEvent)
		{
			session.Send(SM_BATTLE_FIELD_EVENT, b => session.Protocol.writeByte(b, (int) battleFieldEvent));
		}

		/// <summary>
		/// CM_REGISTER_TURN_REQUESTS: turn id, the flag (bit 1 &lt;&lt; type per action), then each
		/// action's body in ascending type order. Kept as received; once the client is ready the
		/// turn is resolved with the opponent's answer.
		/// </summary>
		private static void RegisterTurnRequests(Session session, ByteBuffer body)
		{
			ProtocolImpl p = session.Protocol;
			BattleState battle = session.Account.Battle;
			byte turnId = p.readByte(body);
			byte flag = p.readByte(body);
			List<PlayerAction> actions = new List<PlayerAction>();
			foreach (ActionType type in Enum.GetValues(typeof(ActionType)).Cast<ActionType>().OrderBy(t => (int) t))
			{
				if ((flag & (1 << (int) type)) == 0)
				{
					continue;
				}
				PlayerAction action = new PlayerAction { Type = type };
				switch (type)
				{
					case ActionType.MOVE:
						action.X = p.readFloat(body);
						action.Z = p.readFloat(body);
						break;
					case ActionType.SKILL:
						action.SkillId = p.readInt(body);
						action.Direction = p.readShort(body);
						break;
					case ActionType.ATTACK:
						action.SkillId = AttackSkillId;
						action.Direction = p.readShort(body);
						break;
					case ActionType.DEFENSE:
						action.SkillId = ChargeSkillId;
						break;
				}
				actions.Add(action);
			}
			if (battle == null)
			{
				return;
			}
			battle.LastTurnId = turnId;
			battle.LastFlag = flag;
			battle.LastActions = actions;
			if (battle.Ready)
			{
				ResolveTurn(session, actions);
			}
		}

		private const int AttackSkillId = 1;
		private const int ChargeSkillId = 5;
		private const int ChargeEp = 20;

		/// <summary>
		/// The player's actions as sent, then the opponent's: it attacks when the player is in its
		/// range, else walks toward the player. An attack or skill hits only inside its fan (InFan);
		/// damage is the attacker's class strength less half the defender's defense
		/// (player_class.xml); a skill costs its min_ep. Then SM_TURN_RESULTS, and the next turn or
		/// the battle's results.
		/// </summary>
		private static void ResolveTurn(Session session, List<PlayerAction> playerActions)
		{
			ProtocolImpl p = session.Protocol;
			BattleState battle = session.Account.Battle;
			List<ResolvedAction> player = new List<ResolvedAction>();
			foreach (PlayerAction action in playerActions)
			{
				player.Add(Resolve(battle.Player, battle.Opponent, action));
			}
			PlayerAction npcAction;
			if (InRange(battle.Opponent, battle.Player))
			{
				npcAction = new PlayerAction { Type = ActionType.ATTACK, SkillId = AttackSkillId, Direction = Facing(battle.Opponent, battle.Player) };
			}
			else
			{
				float dx = battle.Player.X - battle.Opponent.X, dz = battle.Player.Z - battle.Opponent.Z;
				float distance = (float) Math.Sqrt(dx * dx + dz * dz);
				float step = Math.Min(battle.Opponent.MoveDistance, distance - 1f) / distance;
				npcAction = new PlayerAction { Type = ActionType.MOVE, X = battle.Opponent.X + dx * step, Z = battle.Opponent.Z + dz * step };
			}
			List<ResolvedAction> npc = new List<ResolvedAction> { Resolve(battle.Opponent, battle.Player, npcAction) };
			battle.Turn++;
			battle.TurnsLeft--;

			session.Send(SM_TURN_RESULTS, b =>
			{
				p.writeShort(b, 2);
				WriteTurnResult(p, b, battle.Player, player);
				WriteTurnResult(p, b, battle.Opponent, npc);
			});
			if (battle.Player.Hp <= 0 || battle.Opponent.Hp <= 0 || battle.TurnsLeft == 0)
			{
				sbyte winner = battle.Player.Hp == battle.Opponent.Hp ? (sbyte) -1 : battle.Player.Hp > battle.Opponent.Hp ? (sbyte) battle.Player.Index : (sbyte) battle.Opponent.Index;
				EndBattle(session, winner, battle.TurnsLeft == 0 && battle.Player.Hp > 0 && battle.Opponent.Hp > 0);
			}
			else
			{
				SendBattleFieldEvent(session, BattleFieldEvent.START_TURN);
			}
		}

		private static ResolvedAction Resolve(Fighter actor, Fighter target, PlayerAction action)
		{
			ResolvedAction resolved = new ResolvedAction { Action = action };
			switch (action.Type)
			{
				case ActionType.MOVE:
					actor.X = action.X;
					actor.Z = action.Z;
					break;
				case ActionType.DEFENSE:
					actor.Ep = (short) Math.Min(actor.MaxEp, actor.Ep + ChargeEp);
					resolved.Result = SkillResult.SUCCESS;
					break;
				default:
					if (action.Type == ActionType.SKILL)
					{
						actor.Ep = (short) Math.Max(0, actor.Ep - SkillMinEp(action.SkillId));
					}
					if (InFan(actor, target, action))
					{
						resolved.Result = SkillResult.SUCCESS;
						resolved.Damage = Math.Max(1, ClassStat(actor.PlayerClass, "strength") - ClassStat(target.PlayerClass, "defense") / 2);
						resolved.Target = target.Index;
						target.Hp = (short) Math.Max(0, target.Hp - resolved.Damage);
					}
					else
					{
						resolved.Result = SkillResult.NO_TARGET;
					}
					break;
			}
			return resolved;
		}

		/// <summary>
		/// TurnResult in its readMe order: id, EP, effect bits, no lasting effects, then each action
		/// with its type in front (a move's position and damage; else SkillActionResult's rotation,
		/// result, skill and, on success, who was hit and the damage effect: one effect a block, as
		/// EffectsInfo reads one).
		/// </summary>
		private static void WriteTurnResult(ProtocolImpl p, ByteBuffer b, Fighter fighter, List<ResolvedAction> actions)
		{
			p.writeByte(b, fighter.Index);
			p.writeByte(b, fighter.Ep);
			p.writeInt(b, 0);
			p.writeShort(b, 0);
			p.writeShort(b, actions.Count);
			foreach (ResolvedAction resolved in actions)
			{
				PlayerAction action = resolved.Action;
				p.writeByte(b, (int) action.Type);
				if (action.Type == ActionType.MOVE)
				{
					p.writeFloat(b, action.X);
					p.writeFloat(b, action.Z);
					p.writeInt(b, 0);
					continue;
				}
				p.writeShort(b, action.Direction);
				p.writeByte(b, (int) resolved.Result);
				p.writeInt(b, action.SkillId);
				if (resolved.Result == SkillResult.SUCCESS)
				{
					p.writeShort(b, resolved.Target < 0 ? 0 : 1);
					if (resolved.Target >= 0)
					{
						p.writeByte(b, resolved.Target);
						p.writeByte(b, (int) HitState.ATTACK);
						p.writeBool(b, false);
						p.writeShort(b, 1);
						p.writeInt(b, resolved.Damage);
					}
				}
			}
		}

		/// <summary>
		/// SM_BATTLE_RESULTS (winner index, -1 a tie; timed out; the reward's XP, BP and gold), the
		/// account credited and the result counted first (as PlayerBattleStats counts it), then
		/// SM_CHARACTER_UPDATE with the new XP and gold.
		/// </summary>
		public static void EndBattle(Session session, sbyte winner, bool timedOut)
		{
			ProtocolImpl p = session.Protocol;
			Account account = session.Account;
			BattleState battle = account.Battle;
			bool won = winner == battle.Player.Index, tie = winner == -1;
			short exp = (short) (won ? 50 : tie ? 25 : 10);
			short bp = (short) (won ? 10 : tie ? 0 : -5);
			int gold = won ? 100 : tie ? 50 : 20;
			account.Exp += exp;
			account.Gold += gold;
			account.BattlePoints = Math.Max(0, account.BattlePoints + bp);
			account.Battles++;
			account.Wins += won ? 1 : 0;
			account.Losses += won || tie ? 0 : 1;
			account.CurrentStreak = won ? account.CurrentStreak + 1 : 0;
			account.LongestStreak = Math.Max(account.LongestStreak, account.CurrentStreak);
			session.Send(SM_BATTLE_RESULTS, b =>
			{
				p.writeByte(b, winner);
				p.writeBool(b, timedOut);
				p.writeShort(b, exp);
				p.writeShort(b, bp);
				p.writeInt(b, gold);
			});
			SendCharacterUpdate(session, gold: true, exp: true);
		}

		/// <summary>
		/// SM_START_CLASH: the opponent's battlefield index.
		/// </summary>
		public static void StartClash(Session session)
		{
			session.Send(SM_START_CLASH, b => session.Protocol.writeByte(b, session.Account.Battle.Opponent.Index));
		}

		/// <summary>
		/// CM_CLASH_SCORE: the player's score; SM_CLASH_RESULT answers with it and the opponent's,
		/// which plays the tap mini-game plainly: one point less than the player, never below 0.
		/// </summary>
		private static void ClashScore(Session session, ByteBuffer body)
		{
			int score = session.Protocol.readInt(body);
			BattleState battle = session.Account.Battle;
			if (battle == null)
			{
				return;
			}
			battle.LastClashScore = score;
			session.Send(SM_CLASH_RESULT, b =>
			{
				session.Protocol.writeInt(b, score);
				session.Protocol.writeInt(b, Math.Max(0, score - 1));
			});
		}

		private static bool InRange(Fighter actor, Fighter target)
		{
			float dx = target.X - actor.X, dz = target.Z - actor.Z;
			return Math.Sqrt(dx * dx + dz * dz) <= (float) AttackStats(actor).Attribute("attack_range");
		}

		private static SkillData skillData;

		/// <summary>
		/// Whether the target stands in the fan the game draws for the action (AttackFanFactory):
		/// the physical skill's range and angle worked from the attacker's (the attack is skill 1),
		/// a grab's all round, centred on the direction sent (degrees of yaw, as SkillAction turns
		/// the attacker). Other skills draw no fan and hit nobody.
		/// </summary>
		private static bool InFan(Fighter actor, Fighter target, PlayerAction action)
		{
			if (skillData == null)
			{
				SkillDataImpl data = new SkillDataImpl(new XMLParser());
				data.LoadXMLData();
				skillData = data;
			}
			Skill skill;
			PhysicalSkill physical = skillData.SkillTemplates.TryGetValue(action.SkillId, out skill) ? skill as PhysicalSkill : null;
			if (physical == null)
			{
				return false;
			}
			XElement stats = AttackStats(actor);
			float range = physical.CalculateAttackRange((float) stats.Attribute("attack_range"));
			float angle = physical.SkillType == SkillType.GRAB_SKILL ? 360 : physical.CalculateAttackAngle((short) (int) stats.Attribute("attack_angle"));
			float dx = target.X - actor.X, dz = target.Z - actor.Z;
			double off = Math.Abs(((Math.Atan2(dx, dz) * 180 / Math.PI - action.Direction) % 360 + 540) % 360 - 180);
			return Math.Sqrt(dx * dx + dz * dz) <= range && off <= angle / 2;
		}

		/// <summary>
		/// Where the fighter's attack_range and attack_angle stand: its NPC template, else its
		/// class (as GameNpc and GamePlayer take their AttackStats).
		/// </summary>
		private static XElement AttackStats(Fighter fighter)
		{
			return fighter.NpcId != 0 ? StaticData("npc_templates").Elements("npc_template").First(e => (int) e.Attribute("id") == fighter.NpcId)
				: StaticData("player_class").Elements("class").First(e => (string) e.Attribute("id") == fighter.PlayerClass.ToString());
		}

		private static short Facing(Fighter actor, Fighter target)
		{
			double degrees = Math.Atan2(target.X - actor.X, target.Z - actor.Z) * 180 / Math.PI;
			return (short) ((degrees + 360) % 360);
		}

		private static int SkillMinEp(int skillId)
		{
			XElement skill = StaticData("skills").Elements("skill").FirstOrDefault(e => (int) e.Attribute("id") == skillId);
			XElement minEp = skill == null ? null : skill.Descendants("min_ep").FirstOrDefault();
			return minEp == null ? 0 : (int) minEp;
		}

		private static int ClassStat(PlayerClass playerClass, string stat)
		{
			return (int) ClassAttribute(playerClass, stat);
		}

		private static float ClassAttribute(PlayerClass playerClass, string attribute)
		{
			return (float) StaticData("player_class").Elements("class").First(e => (string) e.Attribute("id") == playerClass.ToString()).Attribute(attribute);
		}

		private static short ClassMaxHp(PlayerClass playerClass)
		{
			return (short) (int) StaticData("player_class").Elements("class").First(e => (string) e.Attribute("id") == playerClass.ToString()).Attribute("max_hp");
		}

		private static readonly Dictionary<string, XElement> resourceXml = new Dictionary<string, XElement>();

		/// <summary>
		/// The root of a shipped static data file (Assets/Resources/StaticData/NAME.xml).
		/// </summary>
		internal static XElement StaticData(string name)
		{
			return ResourceXml("StaticData/" + name);
		}

		/// <summary>
		/// The root of a shipped XML file (Assets/Resources/PATH.xml), read once, found upwards from
		/// the current directory or the server's own location.
		/// </summary>
		internal static XElement ResourceXml(string path)
		{
			lock (resourceXml)
			{
				XElement root;
				if (!resourceXml.TryGetValue(path, out root))
				{
					foreach (string from in new[] { Directory.GetCurrentDirectory(), AppContext.BaseDirectory })
					{
						for (DirectoryInfo dir = new DirectoryInfo(from); dir != null && root == null; dir = dir.Parent)
						{
							string file = Path.Combine(dir.FullName, "Assets", "Resources", path + ".xml");
							if (File.Exists(file))
							{
								root = XDocument.Load(file).Root;
							}
						}
					}
					resourceXml[path] = root;
				}
				return root;
			}
		}
	}
}
