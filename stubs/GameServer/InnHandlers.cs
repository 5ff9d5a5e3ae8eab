// Stand-in for the game's server: the inn. Buying items in the shops with gold or diamonds, using,
// equipping and selling items, buying, equipping and unequipping skills and buying a skill slot
// with diamonds. Prices and requirements come from the shipped static data.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Xml.Linq;
using CalvoTra.DuelingBlades.Diamonds;
using CalvoTra.DuelingBlades.Network;
using CalvoTra.DuelingBlades.Network.ResponseService;
using CalvoTra.DuelingBlades.Player;
using CalvoTra.DuelingBlades.Player.Items;
using CalvoTra.UnityCommons.Network.Buffer;

namespace GameServer
{
	public static partial class Handlers
	{
		public const int CM_USE_ITEM = 9;
		public const int CM_BUY_SKILL = 24;
		public const int CM_EQUIP_SKILL = 26;
		public const int CM_UNEQUIP_SKILL = 27;
		public const int CM_SELL_ITEM = 31;
		public const int CM_BUY_ITEM = 32;
		public const int CM_BUY_WITH_DIAMONDS = 70;

		public const int SM_BUY_WITH_DIAMONDS_RESULT = 57;

		/// <summary>
		/// The commodity the inn buys with CM_BUY_WITH_DIAMONDS, and the config param of its price.
		/// </summary>
		private const string SkillSlotCommodity = "skill_slot";
		private const string SkillSlotCostParam = "SKILL_SLOT_UNLOCK_COST";


		private static readonly bool innHandlers = Register(() =>
		{
			Add(CM_BUY_ITEM, BuyItem);
			Add(CM_USE_ITEM, UseItem);
			Add(CM_SELL_ITEM, SellItem);
			Add(CM_BUY_SKILL, BuySkill);
			Add(CM_EQUIP_SKILL, EquipSkill);
			Add(CM_UNEQUIP_SKILL, UnequipSkill);
			Add(CM_BUY_WITH_DIAMONDS, BuyWithDiamonds);
		});

		private static XElement ItemTemplate(int itemId)
		{
			return StaticData("item_templates").Elements("item_template").FirstOrDefault(t => (int) t.Attribute("id") == itemId);
		}

		private static int IntAttribute(XElement element, string name)
		{
			return (int?) element.Attribute(name) ?? 0;
		}

		/// <summary>
		/// The shop entry id, then whether it is paid with diamonds. The entry's item (and
		/// appearance, for gear) is the one bought: gear already owned in that appearance, an
		/// unknown entry, a price of 0 in the currency or too little money is refused; else the
		/// price is taken, SM_PACKET_RESULT answers, SM_ITEMS_UPDATE brings the item (a regular
		/// item stacks onto the one owned) and SM_CHARACTER_UPDATE the money left.
		/// </summary>
		private static void BuyItem(Session session, ByteBuffer body)
		{
			ProtocolImpl p = session.Protocol;
			Account account = session.Account;
			int buyTemplateId = p.readInt(body);
			bool withDiamonds = p.readBool(body);

			XElement entry = StaticData("shops").Elements().SelectMany(shop => shop.Elements("buy_item_template"))
				.FirstOrDefault(e => (int) e.Attribute("id") == buyTemplateId);
			XElement template = entry == null ? null : ItemTemplate((int) entry.Attribute("item_id"));
			int price = template == null ? 0 : IntAttribute(template, withDiamonds ? "diamond_buy_price" : "buy_price");
			int money = withDiamonds ? account.Diamonds : account.Gold;
			int itemId = template == null ? 0 : (int) template.Attribute("id");
			int appearanceId = entry == null ? 0 : IntAttribute(entry, "appearance_id");
			bool gear = template != null && (string) template.Attribute("type") == "EQUIPABLE";
			bool owned = gear && account.Items.Any(item => item.TemplateId == itemId && item.AppearanceId == appearanceId);
			if (price <= 0 || money < price || owned)
			{
				SendPacketResult(session, ResponsePacket.BUY_ITEM, ResponseResult.ERROR);
				return;
			}

			if (withDiamonds)
			{
				account.Diamonds -= price;
			}
			else
			{
				account.Gold -= price;
			}
			ItemChange change;
			Item stack = gear ? null : account.Items.FirstOrDefault(item => item.TemplateId == itemId);
			if (stack != null)
			{
				stack.Count++;
				change = ItemChange.Counted(stack);
			}
			else if (gear)
			{
				EquipSlot slot = (EquipSlot) Enum.Parse(typeof(EquipSlot), (string) template.Attribute("equip_slot"));
				Item item = account.AddEquippedItem(itemId, appearanceId, slot);
				item.EquippedFor.Clear();
				change = ItemChange.Added(item);
			}
			else
			{
				change = ItemChange.Added(account.AddItem(itemId, 1));
			}
			SendPacketResult(session, ResponsePacket.BUY_ITEM, ResponseResult.SUCCESS);
			SendItemsUpdate(session, change);
			SendCharacterUpdate(session, gold: !withDiamonds, diamonds: withDiamonds);
		}

		/// <summary>
		/// The item's oid. Gear is worn in its slot by the character's class, hair and face by all
		/// classes (Item.WornAs), taken off the item worn there before; an AP potion adds its AP,
		/// an XP scroll starts its effect now; a regular item is used up by one. The client applies
		/// the same on SM_PACKET_RESULT.
		/// </summary>
		private static void UseItem(Session session, ByteBuffer body)
		{
			Account account = session.Account;
			long oid = session.Protocol.readLong(body);
			Item item = account.Items.FirstOrDefault(i => i.Oid == oid);
			XElement template = item == null ? null : ItemTemplate(item.TemplateId);
			if (template == null)
			{
				SendPacketResult(session, ResponsePacket.USE_ITEM, ResponseResult.ERROR);
				return;
			}

			if (item.Slot != EquipSlot.NONE)
			{
				PlayerClass wearer = item.WornAs(account.PlayerClass);
				foreach (Item worn in account.Items.Where(i => i.Slot == item.Slot))
				{
					worn.EquippedFor.Remove(wearer);
				}
				item.EquippedFor.Add(wearer);
			}
			else
			{
				string type = (string) template.Attribute("type");
				if (type == "ADD_AP")
				{
					account.Ap += IntAttribute(template, "add_amount");
				}
				else if (type == "XP_BONUS")
				{
					account.ItemEffects.RemoveAll(effect => (string) ItemTemplate(effect.ItemId)?.Attribute("type") == type);
					account.ItemEffects.Add(new ItemEffect { ItemId = item.TemplateId, StartTime = DateTimeOffset.UtcNow.ToUnixTimeMilliseconds() });
				}
				if (--item.Count <= 0)
				{
					account.Items.Remove(item);
				}
			}
			SendPacketResult(session, ResponsePacket.USE_ITEM, ResponseResult.SUCCESS);
		}

		/// <summary>
		/// The item's oid and the amount (the client sends the whole stack). Only gear no class
		/// wears is sold: it leaves the inventory and its sell price is added to the gold, as the
		/// client does on SM_PACKET_RESULT.
		/// </summary>
		private static void SellItem(Session session, ByteBuffer body)
		{
			ProtocolImpl p = session.Protocol;
			Account account = session.Account;
			long oid = p.readLong(body);
			p.readInt(body);
			Item item = account.Items.FirstOrDefault(i => i.Oid == oid);
			if (item == null || item.Slot == EquipSlot.NONE || item.EquippedFor.Count > 0)
			{
				SendPacketResult(session, ResponsePacket.SELL_ITEM, ResponseResult.ERROR);
				return;
			}
			account.Items.Remove(item);
			account.Gold += IntAttribute(ItemTemplate(item.TemplateId), "sell_price");
			SendPacketResult(session, ResponsePacket.SELL_ITEM, ResponseResult.SUCCESS);
		}

		/// <summary>
		/// The skill id: a buyable skill (one with a price) not owned yet, for enough gold (its
		/// class and level are the shop list's overlays); the client adds it and takes the price
		/// on SM_PACKET_RESULT.
		/// </summary>
		private static void BuySkill(Session session, ByteBuffer body)
		{
			Account account = session.Account;
			int skillId = session.Protocol.readInt(body);
			XElement skill = StaticData("skills").Elements("skill").FirstOrDefault(s => (int) s.Attribute("id") == skillId);
			int cost = skill == null ? 0 : IntAttribute(skill, "buy_cost");
			if (cost <= 0 || account.Skills.Any(s => s.SkillId == skillId) || account.Gold < cost)
			{
				SendPacketResult(session, ResponsePacket.BUY_SKILL, ResponseResult.ERROR);
				return;
			}
			account.Gold -= cost;
			account.Skills.Add(new OwnedSkill { SkillId = skillId });
			SendPacketResult(session, ResponsePacket.BUY_SKILL, ResponseResult.SUCCESS);
		}

		/// <summary>
		/// Class, skill id and slot: an owned skill goes into an unlocked slot (0 up to the skill
		/// equip level) of that class, replacing what was there and leaving the slot it was in.
		/// </summary>
		private static void EquipSkill(Session session, ByteBuffer body)
		{
			ProtocolImpl p = session.Protocol;
			Account account = session.Account;
			PlayerClass playerClass = (PlayerClass) p.readByte(body);
			int skillId = p.readInt(body);
			byte slot = p.readByte(body);
			if (!account.Skills.Any(s => s.SkillId == skillId) || slot > account.SkillEquipLevel)
			{
				SendPacketResult(session, ResponsePacket.EQUIP_SKILL, ResponseResult.ERROR);
				return;
			}
			account.EquippedSkills.RemoveAll(s => s.PlayerClass == playerClass && (s.Slot == slot || s.SkillId == skillId));
			account.EquippedSkills.Add(new EquippedSkill { SkillId = skillId, PlayerClass = playerClass, Slot = slot });
			SendPacketResult(session, ResponsePacket.EQUIP_SKILL, ResponseResult.SUCCESS);
		}

		/// <summary>
		/// Class and skill id: the skill leaves that class's slots.
		/// </summary>
		private static void UnequipSkill(Session session, ByteBuffer body)
		{
			ProtocolImpl p = session.Protocol;
			PlayerClass playerClass = (PlayerClass) p.readByte(body);
			int skillId = p.readInt(body);
			int removed = session.Account.EquippedSkills.RemoveAll(s => s.PlayerClass == playerClass && s.SkillId == skillId);
			SendPacketResult(session, ResponsePacket.UNEQUIP_SKILL, removed > 0 ? ResponseResult.SUCCESS : ResponseResult.ERROR);
		}

		/// <summary>
		/// The commodity id. "skill_slot" costs the config's SKILL_SLOT_UNLOCK_COST diamonds and
		/// raises the skill equip level by one: SM_CHARACTER_UPDATE with the diamonds and slots,
		/// then SM_BUY_WITH_DIAMONDS_RESULT. Any other commodity is a store's (BuyStoreCommodity,
		/// SocialHandlers.cs).
		/// </summary>
		private static void BuyWithDiamonds(Session session, ByteBuffer body)
		{
			ProtocolImpl p = session.Protocol;
			Account account = session.Account;
			string commodityId = p.readString(body);
			BuyWithDiamondsResult result = BuyWithDiamondsResult.INCORRECT_COMMODITY;
			if (commodityId == SkillSlotCommodity)
			{
				int cost = ConfigInt(SkillSlotCostParam);
				result = account.Diamonds < cost ? BuyWithDiamondsResult.NOT_ENOUGHT_DIAMONDS : BuyWithDiamondsResult.SUCCESS;
				if (result == BuyWithDiamondsResult.SUCCESS)
				{
					account.Diamonds -= cost;
					account.SkillEquipLevel++;
					SendCharacterUpdate(session, skillSlots: true, diamonds: true);
				}
			}
			else
			{
				result = BuyStoreCommodity(session, commodityId);
			}
			session.Send(SM_BUY_WITH_DIAMONDS_RESULT, b =>
			{
				p.writeString(b, commodityId);
				p.writeByte(b, (int) result);
			});
		}
	}
}
