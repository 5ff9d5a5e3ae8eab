// Stand-in for the game's server: the packet handlers. A client packet is read in its CM class's
// writeMe order; a server packet is written in its SM class's readPacket order (nested data in
// its readMe order, through the data class's own writeMe where that one works).
using System;
using System.Collections.Generic;
using System.Reflection;
using System.Security.Cryptography;
using System.Text.RegularExpressions;
using CalvoTra.DuelingBlades.Facebook;
using CalvoTra.DuelingBlades.GUIUtility;
using CalvoTra.DuelingBlades.Items;
using CalvoTra.DuelingBlades.Network;
using CalvoTra.DuelingBlades.Player;
using CalvoTra.DuelingBlades.Player.Creation;
using CalvoTra.DuelingBlades.Player.PacketData;
using CalvoTra.DuelingBlades.Player.Items;
using CalvoTra.DuelingBlades.PlayerCreate.PacketData;
using CalvoTra.DuelingBlades.Skills.PacketData;
using CalvoTra.DuelingBlades.ClassTree.PacketData;
using CalvoTra.DuelingBlades.StartupPage;
using CalvoTra.UnityCommons.Network.Buffer;

namespace GameServer
{
	/// <summary>
	/// Handles one client packet; body is positioned after the packet id.
	/// </summary>
	public delegate void Handler(Session session, ByteBuffer body);

	/// <summary>
	/// The dispatch table, client packet id to handler, and the answers. Each area's handlers
	/// stand in a file of their own that registers them with Register.
	/// </summary>
	public static partial class Handlers
	{
		// Client packet ids, as DuelingBladesClientPacketFactory registers them.
		public const int CM_FAKE_AUTH = 0;
		public const int CM_AUTH_ENCRYPTED = 1;
		public const int CM_VALIDATE_NAME = 3;
		public const int CM_CREATE_CHARACTER = 4;
		public const int CM_LOAD_CHARACTER = 7;
		public const int CM_PONG = 54;
		public const int CM_GUI_STATE_CHANGED = 72;

		// Server packet ids, as DuelingBladesServerPacketFactory registers them.
		public const int SM_INIT = 1;
		public const int SM_AUTH_RESPONSE_ENCRYPTED = 2;
		public const int SM_VALIDATE_NAME_RESPONSE = 4;
		public const int SM_CREATE_CHARACTER_RESPONSE = 5;
		public const int SM_LOAD_CHARACTER_RESPONSE = 7;
		public const int SM_ITEMS = 8;
		public const int SM_SKILL_LIST = 17;
		public const int SM_CLASS_PROGRESSION_INFO = 24;
		public const int SM_MISSION_LIST = 25;
		public const int SM_FB_FRIENDS_ALLIES = 34;
		public const int SM_MAIL = 39;
		public const int SM_PING = 49;
		public const int SM_QUEST_STATUS = 52;
		public const int SM_BLOCK_RECONNECTION = 64;
		public const int SM_PACKET_RESULT = 253;
		public const int SM_CONNECTION_STATE = 254;

		/// <summary>
		/// The rule the client's character creation applies to a name.
		/// </summary>
		private static readonly Regex NameRegex = new Regex(@"^[a-zA-Z _]{3,16}$");

		private static readonly byte[] PublicKey = RSA.Create(1024).ExportSubjectPublicKeyInfo();

		/// <summary>
		/// Made on the first Add: the areas' registrations run as static initializers, in no set
		/// order.
		/// </summary>
		private static Dictionary<int, Handler> table;

		static Handlers()
		{
			Add(CM_FAKE_AUTH, FakeAuth);
			Add(CM_AUTH_ENCRYPTED, AuthEncrypted);
			Add(CM_VALIDATE_NAME, ValidateName);
			Add(CM_CREATE_CHARACTER, CreateCharacter);
			Add(CM_LOAD_CHARACTER, LoadCharacter);
			Add(CM_PONG, (session, body) => { });
			Add(CM_GUI_STATE_CHANGED, (session, body) => session.Account.GuiState = (GUIType) session.Protocol.readByte(body));
		}

		/// <summary>
		/// Registers (or replaces) the handler of a client packet id.
		/// </summary>
		public static void Add(int clientPacketId, Handler handler)
		{
			table = table ?? new Dictionary<int, Handler>();
			table[clientPacketId] = handler;
		}

		/// <summary>
		/// Runs an area's Add calls; an area file keeps the result in a static field so that they
		/// run with the class's initialization.
		/// </summary>
		private static bool Register(Action addHandlers)
		{
			addHandlers();
			return true;
		}

		/// <summary>
		/// Runs the handler of one received packet; an unknown id is only logged, the frame
		/// length having already skipped it.
		/// </summary>
		internal static void Handle(Session session, int packetId, int length, ByteBuffer body)
		{
			Handler handler;
			if (!table.TryGetValue(packetId, out handler))
			{
				Console.WriteLine("unhandled CM id " + packetId + " (length " + length + ")");
				return;
			}
			string name = PacketName("CM_", packetId);
			Console.WriteLine("< " + name);
			lock (session.Account)
			{
				handler(session, body);
			}
			if (body.hasRemaining())
			{
				Console.WriteLine(name + ": " + body.remaining() + " bytes left unread");
			}
		}

		internal static string ServerPacketName(int packetId)
		{
			return PacketName("SM_", packetId);
		}

		private static string PacketName(string prefix, int packetId)
		{
			foreach (FieldInfo field in typeof(Handlers).GetFields(BindingFlags.Public | BindingFlags.Static))
			{
				if (field.IsLiteral && field.Name.StartsWith(prefix) && (int) field.GetValue(null) == packetId)
				{
					return field.Name;
				}
			}
			return prefix + packetId;
		}

		/// <summary>
		/// On connect: SM_INIT with the server's public key (the client does not use it).
		/// </summary>
		internal static void Connected(Session session)
		{
			ProtocolImpl p = session.Protocol;
			session.Send(SM_INIT, b =>
			{
				p.writeShort(b, PublicKey.Length);
				p.writeBytes(b, PublicKey);
			});
		}

		private static void FakeAuth(Session session, ByteBuffer body)
		{
			string accountName = session.Protocol.readString(body);
			session.Protocol.readString(body);
			Authorize(session, accountName, PlatformType.DEVEVELOPER_TESTING, AuthResult.AUTH_OK);
		}

		/// <summary>
		/// Version, user name, access token, platform user id, platform, request ids, then the
		/// encrypted bytes up to the end of the packet.
		/// </summary>
		private static void AuthEncrypted(Session session, ByteBuffer body)
		{
			ProtocolImpl p = session.Protocol;
			p.readInt(body);
			string userName = p.readString(body);
			string accessToken = p.readString(body);
			p.readString(body);
			PlatformType platformType = (PlatformType) p.readEnum(body, typeof(PlatformType));
			p.readString(body);
			p.readBytes(body, body.remaining());

			string acceptedToken = session.Server.AcceptedToken;
			bool accepted = acceptedToken == null ? !string.IsNullOrEmpty(accessToken) : accessToken == acceptedToken;
			Authorize(session, userName, platformType, accepted ? AuthResult.AUTH_OK : AuthResult.AUTH_FAILED);
		}

		/// <summary>
		/// SM_AUTH_RESPONSE_ENCRYPTED, and when authorized SM_CONNECTION_STATE 1 (the client then
		/// asks to load its character).
		/// </summary>
		private static void Authorize(Session session, string userName, PlatformType platformType, AuthResult result)
		{
			ProtocolImpl p = session.Protocol;
			Account account = session.Account;
			if (result == AuthResult.AUTH_OK)
			{
				account.UserName = userName;
				account.PlatformType = platformType;
			}
			session.Send(SM_AUTH_RESPONSE_ENCRYPTED, b =>
			{
				p.writeByte(b, (int) result);
				p.writeLong(b, account.UserId);
				p.writeString(b, userName);
				p.writeLong(b, DateTimeOffset.UtcNow.ToUnixTimeMilliseconds());
			});
			if (result == AuthResult.AUTH_OK)
			{
				session.Send(SM_CONNECTION_STATE, b => p.writeByte(b, 1));
			}
		}

		private static void ValidateName(Session session, ByteBuffer body)
		{
			string name = session.Protocol.readString(body);
			ValidateNameResult result = NameRegex.IsMatch(name) && name != session.Account.Name ? ValidateNameResult.AVAILABLE : ValidateNameResult.UNAVAILABLE;
			session.Send(SM_VALIDATE_NAME_RESPONSE, b => session.Protocol.writeByte(b, (int) result));
		}

		/// <summary>
		/// CharacterCreationPacketData in its writeMe order: hair, face, chest and pants item and
		/// appearance ids, then name and gender.
		/// </summary>
		private static void CreateCharacter(Session session, ByteBuffer body)
		{
			ProtocolImpl p = session.Protocol;
			Account account = session.Account;
			int hairItemId = p.readInt(body), hairAppearanceId = p.readInt(body);
			int faceItemId = p.readInt(body), faceAppearanceId = p.readInt(body);
			int chestItemId = p.readInt(body), chestAppearanceId = p.readInt(body);
			int pantsItemId = p.readInt(body), pantsAppearanceId = p.readInt(body);
			BaseCharacterInfo info = new BaseCharacterInfo();
			info.readMe(p, body);

			CharacterCreationResult result = CharacterCreationResult.CREATED;
			if (account.HasCharacter)
			{
				result = CharacterCreationResult.NO_FREE_SLOTS;
			}
			else if (!NameRegex.IsMatch(info.Name))
			{
				result = CharacterCreationResult.INVALID_NAME;
			}
			else
			{
				account.CreateCharacter(info.Name, info.IsMale, hairItemId, hairAppearanceId, faceItemId, faceAppearanceId,
					chestItemId, chestAppearanceId, pantsItemId, pantsAppearanceId);
			}
			session.Send(SM_CREATE_CHARACTER_RESPONSE, b =>
			{
				p.writeByte(b, (int) result);
				if (result == CharacterCreationResult.CREATED)
				{
					WriteFullCharacterInfo(p, b, account);
				}
			});
			if (result == CharacterCreationResult.CREATED)
			{
				SendCharacterData(session);
			}
		}

		/// <summary>
		/// The flag (whether the client still needs the full info) is read; the full info is
		/// always sent.
		/// </summary>
		private static void LoadCharacter(Session session, ByteBuffer body)
		{
			ProtocolImpl p = session.Protocol;
			Account account = session.Account;
			p.readBool(body);
			session.Send(SM_LOAD_CHARACTER_RESPONSE, b =>
			{
				p.writeBool(b, account.HasCharacter);
				if (account.HasCharacter)
				{
					WriteFullCharacterInfo(p, b, account);
				}
			});
			if (account.HasCharacter)
			{
				SendCharacterData(session);
			}
		}

		/// <summary>
		/// What follows an active character: items, skills, class progression, missions, mail,
		/// allies and quest state (their client handlers need the active player, so these go
		/// after the packet that sets it), then SM_CONNECTION_STATE 2: the player is in the main
		/// menu.
		/// </summary>
		private static void SendCharacterData(Session session)
		{
			ProtocolImpl p = session.Protocol;
			Account account = session.Account;
			session.Send(SM_ITEMS, b => WriteItems(p, b, account));
			session.Send(SM_SKILL_LIST, b =>
			{
				p.writeShort(b, account.Skills.Count);
				foreach (OwnedSkill skill in account.Skills)
				{
					p.writePacketData(b, new AquiredSkillData(skill.SkillId) { HasUsedBefore = skill.HasUsedBefore });
				}
				p.writeShort(b, account.EquippedSkills.Count);
				foreach (EquippedSkill skill in account.EquippedSkills)
				{
					p.writePacketData(b, new EquippedSkillData(skill.SkillId, skill.PlayerClass, skill.Slot));
				}
			});
			session.Send(SM_CLASS_PROGRESSION_INFO, b =>
			{
				p.writeInt(b, account.ClassPoints);
				p.writeShort(b, account.ClassProgression.Count);
				foreach (KeyValuePair<PlayerClass, byte> upgrade in account.ClassProgression)
				{
					p.writePacketData(b, new ClassProgressionUpgrade(upgrade.Key, upgrade.Value));
				}
			});
			session.Send(SM_MISSION_LIST, b =>
			{
				p.writeShort(b, account.ActiveMissions.Count);
				foreach (ActiveMission mission in account.ActiveMissions)
				{
					p.writeInt(b, mission.MissionId);
					p.writeBool(b, mission.New);
					p.writeShort(b, mission.Status.Length);
					p.writeBytes(b, mission.Status);
				}
				p.writeShort(b, account.CompletedMissions.Count);
				foreach (CompletedMission mission in account.CompletedMissions)
				{
					p.writeInt(b, mission.MissionId);
					p.writeByte(b, mission.Completions);
				}
			});
			session.Send(SM_MAIL, b =>
			{
				p.writeShort(b, account.Mail.Count);
				foreach (Mail mail in account.Mail)
				{
					p.writeLong(b, mail.MailId);
					p.writePacketData(b, new PlayerId(mail.SenderId, mail.SenderPlatform, ""));
					p.writeByte(b, (int) mail.Type);
					p.writeInt(b, mail.Param);
				}
			});
			// The stand-in account has no allies.
			session.Send(SM_FB_FRIENDS_ALLIES, b => p.writeShort(b, 0));
			session.Send(SM_QUEST_STATUS, b =>
			{
				p.writeByte(b, account.QuestLastUnlockedChallengerForPractice);
				p.writeByte(b, account.QuestChallengerToUnlock);
				p.writeInt(b, account.QuestWinsToUnlock);
				p.writeByte(b, account.QuestChallengerToFight);
				p.writeBool(b, account.QuestChallengerToFightRevealed);
			});
			session.Send(SM_CONNECTION_STATE, b => p.writeByte(b, 2));
		}

		/// <summary>
		/// SM_ITEMS: each item with its type tag (EQUIPABLE: appearance and where it is worn
		/// first), then the running item effects.
		/// </summary>
		public static void WriteItems(ProtocolImpl p, ByteBuffer b, Account account)
		{
			p.writeShort(b, account.Items.Count);
			foreach (Item item in account.Items)
			{
				if (item.Slot == EquipSlot.NONE)
				{
					p.writeByte(b, (int) ItemType.REGULAR);
				}
				else
				{
					p.writeByte(b, (int) ItemType.EQUIPABLE);
					p.writeInt(b, item.AppearanceId);
					p.writeShort(b, item.EquippedFor.Count);
					foreach (PlayerClass playerClass in item.EquippedFor)
					{
						p.writeByte(b, (int) item.Slot);
						p.writeByte(b, (int) playerClass);
					}
				}
				p.writeLong(b, item.Oid);
				p.writeInt(b, item.TemplateId);
				p.writeInt(b, item.Count);
			}
			p.writeShort(b, account.ItemEffects.Count);
			foreach (ItemEffect effect in account.ItemEffects)
			{
				p.writeInt(b, effect.ItemId);
				p.writeLong(b, effect.StartTime);
			}
		}

		/// <summary>
		/// FullCharacterInfo in its readMe order: its own fields, then CharacterInfo's (the items
		/// worn by the current class), then BaseCharacterInfo's name and gender.
		/// </summary>
		public static void WriteFullCharacterInfo(ProtocolImpl p, ByteBuffer b, Account account)
		{
			p.writeInt(b, account.Exp);
			p.writeInt(b, account.Ap);
			p.writeInt(b, account.Gold);
			p.writeInt(b, account.Diamonds);
			p.writeInt(b, account.SlotMachineSpins);
			p.writeByte(b, account.SkillEquipLevel);
			p.writeLong(b, account.LastApReplenishTime);
			p.writeInt(b, account.Battles);
			p.writeInt(b, account.Wins);
			p.writeInt(b, account.Losses);
			p.writeInt(b, account.LongestStreak);
			p.writeInt(b, account.CurrentStreak);
			p.writeShort(b, account.Settings.Count);
			foreach (KeyValuePair<CalvoTra.DuelingBlades.Player.Settings.Setting, byte> setting in account.Settings)
			{
				p.writePacketData(b, new CharacterSettingData(setting.Key, setting.Value));
			}
			WriteCharacterInfo(p, b, account);
		}
	}
}
