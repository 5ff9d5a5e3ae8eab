// Stand-in for the game's server: the player's data pushes (SM_CHARACTER_UPDATE, SM_ITEMS_UPDATE)
// that other areas' handlers send after they change the account, and the class switch.
using System.Collections.Generic;
using System.Linq;
using System.Xml.Linq;
using CalvoTra.DuelingBlades.DataContainers;
using CalvoTra.DuelingBlades.Network;
using CalvoTra.DuelingBlades.Network.ResponseService;
using CalvoTra.DuelingBlades.Player;
using CalvoTra.DuelingBlades.Player.Items;
using CalvoTra.UnityCommons.Network.Buffer;

namespace GameServer
{
	public static partial class Handlers
	{
		public const int CM_SWITCH_CLASS = 22;

		public const int SM_ITEMS_UPDATE = 9;
		public const int SM_CHARACTER_UPDATE = 29;

		// SM_CHARACTER_UPDATE's flag bits, in the order its fields are written.
		private const int CharacterUpdateAp = 0x01;
		private const int CharacterUpdateGold = 0x02;
		private const int CharacterUpdateSkillSlots = 0x04;
		private const int CharacterUpdateExp = 0x08;
		private const int CharacterUpdateDiamonds = 0x10;
		private const int CharacterUpdateSpins = 0x20;

		/// <summary>
		/// Class points the client adds for each level-up (PlayerCommonData.CP_PER_LEVEL_UP).
		/// </summary>
		private const int ClassPointsPerLevelUp = 5;

		private static PlayerExpData playerExpData;

		private static readonly bool playerHandlers = Register(() =>
		{
			Add(CM_SWITCH_CLASS, SwitchClass);
		});

		/// <summary>
		/// SM_CHARACTER_UPDATE with the account's current values of the fields flagged true (the
		/// caller changes the account first). With exp the account's level follows the exp (the
		/// levels of player_exp.xml); a level gained adds the client's class points and starts the
		/// missions it makes eligible.
		/// replenish: the AP refill timer restarts (only with ap).
		/// </summary>
		public static void SendCharacterUpdate(Session session, bool ap = false, bool gold = false, bool skillSlots = false,
			bool exp = false, bool diamonds = false, bool spins = false, bool replenish = false)
		{
			ProtocolImpl p = session.Protocol;
			Account account = session.Account;
			if (exp)
			{
				byte level = LevelByExp(account.Exp);
				bool leveledUp = level > account.Level;
				if (leveledUp)
				{
					account.ClassPoints += ClassPointsPerLevelUp * (level - account.Level);
				}
				account.Level = level;
				if (leveledUp)
				{
					// The missions the new level makes eligible start on the account, as the client
					// starts them itself on the level-up.
					foreach (XElement template in StaticData("missions").Elements("mission"))
					{
						if (IsMissionEligible(account, template))
						{
							account.ActiveMissions.Add(new ActiveMission { MissionId = (int) template.Attribute("id"), New = true,
								Status = new byte[template.Element("objectives").Elements().Count()] });
						}
					}
				}
			}
			if (ap && replenish)
			{
				account.LastApReplenishTime = System.DateTimeOffset.UtcNow.ToUnixTimeMilliseconds();
			}
			int flag = (ap ? CharacterUpdateAp : 0) | (gold ? CharacterUpdateGold : 0) | (skillSlots ? CharacterUpdateSkillSlots : 0)
				| (exp ? CharacterUpdateExp : 0) | (diamonds ? CharacterUpdateDiamonds : 0) | (spins ? CharacterUpdateSpins : 0);
			session.Send(SM_CHARACTER_UPDATE, b =>
			{
				p.writeByte(b, flag);
				if (ap)
				{
					p.writeInt(b, account.Ap);
					p.writeBool(b, replenish);
				}
				if (gold)
				{
					p.writeInt(b, account.Gold);
				}
				if (skillSlots)
				{
					p.writeByte(b, account.SkillEquipLevel);
				}
				if (exp)
				{
					p.writeInt(b, account.Exp);
				}
				if (diamonds)
				{
					p.writeInt(b, account.Diamonds);
				}
				if (spins)
				{
					p.writeInt(b, account.SlotMachineSpins);
				}
			});
		}

		/// <summary>
		/// The level a total exp gives, by the game's own reading of player_exp.xml.
		/// </summary>
		public static byte LevelByExp(int exp)
		{
			if (playerExpData == null)
			{
				PlayerExpDataImpl data = new PlayerExpDataImpl(new XMLParser());
				data.LoadXMLData();
				playerExpData = data;
			}
			return playerExpData.GetLevelByExp(exp);
		}

		/// <summary>
		/// SM_ITEMS_UPDATE: each change in ItemUpdate's readMe order (oid, flag, then the flagged
		/// fields in bit order), applied by the client in the order given.
		/// </summary>
		public static void SendItemsUpdate(Session session, params ItemChange[] changes)
		{
			ProtocolImpl p = session.Protocol;
			session.Send(SM_ITEMS_UPDATE, b =>
			{
				p.writeShort(b, changes.Length);
				foreach (ItemChange change in changes)
				{
					change.Write(p, b);
				}
			});
		}

		/// <summary>
		/// SM_PACKET_RESULT: the request answered and its result.
		/// </summary>
		public static void SendPacketResult(Session session, ResponsePacket packet, ResponseResult result)
		{
			ProtocolImpl p = session.Protocol;
			session.Send(SM_PACKET_RESULT, b =>
			{
				p.writeByte(b, (int) packet);
				p.writeByte(b, (int) result);
			});
		}

		/// <summary>
		/// The class byte; the character switches when it owns the class (NOVICE or one bought in
		/// the class tree), the answer is SM_PACKET_RESULT. A class that wears nothing yet first
		/// wears the gear of the class left (SM_ITEMS_UPDATE): the client keeps a slot map only for
		/// a class with something equipped, and its stats read the new class's map.
		/// </summary>
		private static void SwitchClass(Session session, ByteBuffer body)
		{
			Account account = session.Account;
			PlayerClass playerClass = (PlayerClass) session.Protocol.readByte(body);
			bool owned = playerClass == PlayerClass.NOVICE || account.ClassProgression.ContainsKey(playerClass);
			if (owned)
			{
				List<Item> worn = account.Items.FindAll(item => item.Slot != EquipSlot.NONE && item.Slot != EquipSlot.FACE && item.Slot != EquipSlot.HAIR);
				if (!worn.Exists(item => item.EquippedFor.Contains(playerClass)))
				{
					worn = worn.FindAll(item => item.EquippedFor.Contains(account.PlayerClass));
					worn.ForEach(item => item.EquippedFor.Add(playerClass));
					SendItemsUpdate(session, worn.Select(item => ItemChange.Equipped(item, item.Slot, playerClass)).ToArray());
				}
				account.PlayerClass = playerClass;
			}
			SendPacketResult(session, ResponsePacket.SWITCH_CLASS, owned ? ResponseResult.SUCCESS : ResponseResult.ERROR);
		}
	}

	/// <summary>
	/// One item change of SM_ITEMS_UPDATE; the flags say which fields are sent.
	/// </summary>
	public class ItemChange
	{
		private const int NewFlag = 0x01;
		private const int CountFlag = 0x02;
		private const int SpotFlag = 0x04;
		private const int EquipFlag = 0x08;
		private const int AppearanceFlag = 0x10;
		private const int DeleteFlag = 0x80;

		public long Oid;
		public int Flag;
		public int TemplateId;
		public int Count;
		public int Spot;
		public EquipSlot Slot;
		public PlayerClass EquippedClass;
		public int AppearanceId;

		/// <summary>
		/// A new item: template and count, and an equippable one's appearance (the client tells
		/// equippable from regular by it).
		/// </summary>
		public static ItemChange Added(Item item)
		{
			ItemChange change = new ItemChange { Oid = item.Oid, Flag = NewFlag | CountFlag, TemplateId = item.TemplateId, Count = item.Count };
			if (item.Slot != EquipSlot.NONE)
			{
				change.Flag |= AppearanceFlag;
				change.AppearanceId = item.AppearanceId;
			}
			return change;
		}

		/// <summary>
		/// An owned item's new count (e.g. a stack bought onto or used from).
		/// </summary>
		public static ItemChange Counted(Item item)
		{
			return new ItemChange { Oid = item.Oid, Flag = CountFlag, Count = item.Count };
		}

		/// <summary>
		/// An owned item now worn in a slot by a class.
		/// </summary>
		public static ItemChange Equipped(Item item, EquipSlot slot, PlayerClass playerClass)
		{
			return new ItemChange { Oid = item.Oid, Flag = EquipFlag, Slot = slot, EquippedClass = playerClass };
		}

		/// <summary>
		/// An item gone from the inventory (sold, used up).
		/// </summary>
		public static ItemChange Removed(Item item)
		{
			return new ItemChange { Oid = item.Oid, Flag = DeleteFlag };
		}

		internal void Write(ProtocolImpl p, ByteBuffer b)
		{
			p.writeLong(b, Oid);
			p.writeByte(b, Flag);
			if ((Flag & NewFlag) != 0)
			{
				p.writeInt(b, TemplateId);
			}
			if ((Flag & CountFlag) != 0)
			{
				p.writeInt(b, Count);
			}
			if ((Flag & SpotFlag) != 0)
			{
				p.writeInt(b, Spot);
			}
			if ((Flag & EquipFlag) != 0)
			{
				p.writeByte(b, (int) Slot);
				p.writeByte(b, (int) EquippedClass);
			}
			if ((Flag & AppearanceFlag) != 0)
			{
				p.writeInt(b, AppearanceId);
			}
		}
	}
}
