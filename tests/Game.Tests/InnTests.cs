using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using CalvoTra.DuelingBlades.Config;
using CalvoTra.DuelingBlades.Diamonds;
using CalvoTra.DuelingBlades.Inn;
using CalvoTra.DuelingBlades.Inn.gui;
using CalvoTra.DuelingBlades.Inn.SliderItems;
using CalvoTra.DuelingBlades.Injection;
using CalvoTra.DuelingBlades.Items;
using CalvoTra.DuelingBlades.Network;
using CalvoTra.DuelingBlades.Network.ResponseService;
using CalvoTra.DuelingBlades.Player;
using CalvoTra.DuelingBlades.Player.Items;
using CalvoTra.DuelingBlades.Popup_Window;
using CalvoTra.DuelingBlades.Popup_Window.Options;
using CalvoTra.DuelingBlades.Skills;
using UnityEngine;
using Xunit;
using GameItem = CalvoTra.DuelingBlades.Items.Item;

namespace Game.Tests
{
	/// <summary>
	/// The inn's jobs: the shops' lists and buying, using, equipping and selling items, skills and
	/// skill slots. The inn scene's widgets aren't written, so each job starts where its widget's
	/// handler calls into the game (the slider items InnMenuNGUI lists, the slot handlers, the
	/// popup's buttons) and runs against the stand-in server.
	/// </summary>
	[Collection("World")]
	public class InnTests
	{
		/// <summary>
		/// Template ids used to pick the potion and the scroll out of the shop and inventory lists
		/// by ItemId.
		/// </summary>
		private const int ApPotion = 5001;
		private const int XpScroll = 5002;

		private readonly GameWorld world;
		/// <summary>
		/// Its list methods are called again after each change instead of reusing an earlier list,
		/// so owned, equipped and for-sale states are read fresh.
		/// </summary>
		private readonly SliderItemFactoryLogic shop = DuelingBladesInjector.SliderItemFactoryLogic;
		private readonly PopupService popups = DuelingBladesInjector.PopupService;

		public InnTests(GameWorld world)
		{
			this.world = world;
			// A popup left up by another test would queue the ones these jobs open.
			for (int i = 0; i < 10 && popups.IsDisplayingPopup(); i++)
			{
				// The cap of ten ends the loop even if closing one popup keeps bringing up
				// another.
				popups.CloseDisplayedPopup();
			}
		}

		private static GamePlayer Player
		{
			// Looked up through the container on each use, not kept in a field.
			get { return DuelingBladesInjector.CharactersDataContainer.ActivePlayer; }
		}

		private GameServer.Account Account
		{
			get { return world.Server.Account; }
		}

		/// <summary>
		/// The buttons of the popup up now, as PopupWindowUnityGUI (the web start's popup window)
		/// draws them; empty with none up.
		/// </summary>
		private static Dictionary<ButtonOptionType, ButtonOption> PopupButtons()
		{
			// Reads the window's private popupButtonHandlers field by reflection, since the
			// buttons are only reachable through the window that draws them.
			PopupWindowUnityGUI window = GameObject.Find("_GameContainerGUI").GetComponent<PopupWindowUnityGUI>();
			return (Dictionary<ButtonOptionType, ButtonOption>) typeof(PopupWindowUnityGUI)
				.GetField("popupButtonHandlers", BindingFlags.NonPublic | BindingFlags.Instance).GetValue(window);
		}

		/// <summary>
		/// What pressing a button of the popup up now does.
		/// </summary>
		private static void Press(ButtonOptionType button)
		{
			// On failure the message lists the button types that are up, so a wrong popup shows in
			// the test output.
			Assert.True(PopupButtons().ContainsKey(button), "no " + button + " button up: " + string.Join(", ", PopupButtons().Keys));
			PopupButtons()[button].HandleEvent();
		}

		/// <summary>
		/// Gives the character at least this much gold or diamonds, as the server tells it:
		/// SM_CHARACTER_UPDATE with the gold (0x02) or diamonds (0x10) flag.
		/// </summary>
		private void GoldAtLeast(int gold)
		{
			// Only raises, never lowers: with 250 gold, GoldAtLeast(100) does nothing; with 40
			// gold it sets exactly 100.
			if (Player.PlayerCommonData.Gold < gold)
			{
				SetGold(gold);
			}
		}

		private void DiamondsAtLeast(int diamonds)
		{
			if (Player.PlayerCommonData.Diamonds < diamonds)
			{
				lock (Account)
				{
					// The account is changed first so the server's record already matches when the
					// client applies the update.
					Account.Diamonds = diamonds;
				}
				SendMoney(0x10, diamonds);
				// RunUntil asserts, so the test fails if the client hasn't applied the amount
				// within 10 s.
				world.RunUntil(() => Player.PlayerCommonData.Diamonds == diamonds);
			}
		}

		private void SetGold(int gold)
		{
			lock (Account)
			{
				Account.Gold = gold;
			}
			SendMoney(0x02, gold);
			world.RunUntil(() => Player.PlayerCommonData.Gold == gold);
		}

		private void SendMoney(int flag, int amount)
		{
			// The update body is the flag byte followed by the amount as an int, written into the
			// buffer SendToAll hands the callback.
			ProtocolImpl p = new ProtocolImpl();
			world.Server.SendToAll(GameServer.Handlers.SM_CHARACTER_UPDATE, b =>
			{
				p.writeByte(b, flag);
				p.writeInt(b, amount);
			});
		}

		private static int CountOf(int itemId)
		{
			// Sums Count over every inventory entry of this template, so several stacks add up; 0
			// when none is held.
			return Player.PlayerInventory.Items.Values.Where(item => item.Template.ItemId == itemId).Sum(item => item.Count);
		}

		private int AccountCountOf(int itemId)
		{
			lock (Account)
			{
				// The server-side count of the same template, read under the lock like the other
				// account reads here.
				return Account.Items.Where(item => item.TemplateId == itemId).Sum(item => item.Count);
			}
		}

		/// <summary>
		/// The config's FACEBOOK_ITEMS_ENABLED, set through the game's config loader (the stores
		/// open only with it on, as on the Facebook page).
		/// </summary>
		private static void FacebookItems(bool enabled)
		{
			// bool.ToString gives "True" or "False", so it is lowered to the "true"/"false" form
			// written into the XML value.
			new GameConfig(new XMLParser()).Initialize("<config><param name=\"FACEBOOK_ITEMS_ENABLED\" value=\"" + enabled.ToString().ToLower() + "\"/></config>");
		}

		// Buy in the shops.

		[Fact]
		public void BuyingAnItemWithGoldTakesThePriceAndPutsItInTheInventory()
		{
			GoldAtLeast(100);
			BuyItemSliderItem potion = shop.GetItemShopItems(MenuOptionFilter.Other).First(item => item.GetItemTemplate().ItemId == ApPotion);
			// stacksBefore holds the number of inventory entries, compared after the purchase.
			int goldBefore = Player.PlayerCommonData.Gold, countBefore = CountOf(ApPotion), stacksBefore = Player.PlayerInventory.Items.Count;
			bool? purchased = null;

			// BuyWithGold only opens the confirm popup; nothing is bought until its OK is pressed.
			potion.BuyWithGold(result => purchased = result);
			Assert.True(popups.IsDisplayingPopup());
			Press(ButtonOptionType.OK);
			// Waits for all three changes (callback, count and gold), not only the callback.
			world.RunUntil(() => purchased != null && CountOf(ApPotion) == countBefore + 1 && Player.PlayerCommonData.Gold != goldBefore);

			Assert.True(purchased);
			Assert.Equal(goldBefore - potion.GetGoldPrice(), Player.PlayerCommonData.Gold);
			// The entry count is unchanged: the bought potion is counted into an entry already
			// held rather than added as a new one.
			Assert.Equal(stacksBefore, Player.PlayerInventory.Items.Count);
			Assert.Equal(countBefore + 1, AccountCountOf(ApPotion));
			// Client gold must equal the server's account gold after the purchase.
			Assert.Equal(Player.PlayerCommonData.Gold, Account.Gold);
			Assert.False(popups.IsDisplayingPopup());
		}

		[Fact]
		public void BuyingGearWithDiamondsAddsItUnequipped()
		{
			// The cast is needed because the shop list is typed as BuyItemSliderItem; only unowned
			// hair with a diamond price is chosen, so the purchase changes something.
			BuyEquipableItemSliderItem hair = (BuyEquipableItemSliderItem) shop.GetItemShopItems(MenuOptionFilter.Hair)
				.First(item => item.GetDiamondsPrice() > 0 && !item.AlreadyOwnsItem());
			DiamondsAtLeast(hair.GetDiamondsPrice());
			int diamondsBefore = Player.PlayerCommonData.Diamonds;
			bool? purchased = null;

			hair.BuyWithDiamonds(result => purchased = result);
			Press(ButtonOptionType.OK);
			// AlreadyOwnsItem turns true once the bought piece is in the inventory.
			world.RunUntil(() => purchased != null && hair.AlreadyOwnsItem() && Player.PlayerCommonData.Diamonds != diamondsBefore);

			Assert.True(purchased);
			Assert.Equal(diamondsBefore - hair.GetDiamondsPrice(), Player.PlayerCommonData.Diamonds);
			// Matched by template and appearance, so the same template in another look does not
			// match; Single fails if two do.
			EquippableItem bought = Player.PlayerInventory.Items.Values.OfType<EquippableItem>()
				.Single(item => item.Template.ItemId == hair.GetItemTemplate().ItemId && item.Appearance.Id == hair.GetEmulatedEquipableItem().Appearance.Id);
			Assert.False(bought.IsEquipped);
			Assert.Equal(Player.PlayerCommonData.Diamonds, Account.Diamonds);
		}

		/// <summary>
		/// The harmless mistake: too little gold opens the buy-gold store and sends no CM_BUY_ITEM.
		/// </summary>
		[Fact]
		public void TooLittleGoldOpensTheBuyGoldPopupAndSendsNothing()
		{
			BuyItemSliderItem scroll = shop.GetItemShopItems(MenuOptionFilter.Other).First(item => item.GetItemTemplate().ItemId == XpScroll);
			int goldBefore = Player.PlayerCommonData.Gold, countBefore = AccountCountOf(XpScroll);
			bool? purchased = null;
			FacebookItems(true);
			try
			{
				// One gold short of the price: a price of 150 leaves 149.
				SetGold(scroll.GetGoldPrice() - 1);
				scroll.BuyWithGold(result => purchased = result);

				// The store popup offers PURCHASE_4000_GOLD and no OK, so the purchase cannot be
				// confirmed from it.
				Assert.True(PopupButtons().ContainsKey(ButtonOptionType.PURCHASE_4000_GOLD));
				Assert.False(PopupButtons().ContainsKey(ButtonOptionType.OK));
				popups.CloseDisplayedPopup();
				// Runs frames for 0.3 s with a condition that never holds, giving any reply time
				// to arrive; its false result is not asserted.
				Engine.RunUntil(() => false, 0.3f);
				Assert.Null(purchased);
				// The server still holds price minus one, so no CM_BUY_ITEM reached it.
				Assert.Equal(scroll.GetGoldPrice() - 1, Account.Gold);
				Assert.Equal(countBefore, AccountCountOf(XpScroll));
			}
			finally
			{
				// Turns the stores off again and restores the gold held before the test.
				FacebookItems(false);
				SetGold(goldBefore);
			}
		}

		// Use, equip and sell.

		[Fact]
		public void UsingAnApPotionAddsItsApAndUsesOneUp()
		{
			InventoryItemSliderItem potion = shop.GetInventoryItems(MenuOptionFilter.Other).First(item => item.Item.Template.ItemId == ApPotion);
			int apBefore = Player.PlayerCommonData.Ap, countBefore = CountOf(ApPotion);
			ResponseResult? used = null;

			// UseItem opens no popup; the request goes out directly and the callback gets the
			// ResponseResult.
			potion.UseItem(result => used = result);
			world.RunUntil(() => used != null && CountOf(ApPotion) == countBefore - 1);

			Assert.Equal(ResponseResult.SUCCESS, used);
			// AP rises by the potion template's AddAmount; the cast is needed because AddAmount is
			// on ApItemTemplate.
			Assert.Equal(apBefore + ((ApItemTemplate) potion.Item.Template).AddAmount, Player.PlayerCommonData.Ap);
			Assert.Equal(countBefore - 1, AccountCountOf(ApPotion));
			Assert.Equal(Player.PlayerCommonData.Ap, Account.Ap);
		}

		[Fact]
		public void UsingAnXpScrollStartsTheXpBonus()
		{
			ItemEffectsService effects = DuelingBladesInjector.ItemEffectsService;
			// A scroll is bought first only when none is held, so this test does not depend on
			// another having bought one.
			if (CountOf(XpScroll) == 0)
			{
				GoldAtLeast(150);
				bool? purchased = null;
				shop.GetItemShopItems(MenuOptionFilter.Other).First(item => item.GetItemTemplate().ItemId == XpScroll).BuyWithGold(result => purchased = result);
				Press(ButtonOptionType.OK);
				// Waits for a true result, not just any result, before the scroll is looked up in
				// the inventory.
				world.RunUntil(() => purchased == true && CountOf(XpScroll) > 0);
			}
			InventoryItemSliderItem scroll = shop.GetInventoryItems(MenuOptionFilter.Other).First(item => item.Item.Template.ItemId == XpScroll);
			Assert.True(scroll.CanUseItem(), "no XP bonus is running yet");
			int countBefore = CountOf(XpScroll);
			ResponseResult? used = null;

			scroll.UseItem(result => used = result);
			world.RunUntil(() => used != null && CountOf(XpScroll) == countBefore - 1);

			Assert.Equal(ResponseResult.SUCCESS, used);
			// The running XP_BONUS effect now carries this scroll's template.
			Assert.Same(scroll.Item.Template, effects.GetItemEffect(ItemType.XP_BONUS).ItemTemplate);
			// While the bonus runs, no XP scroll in the inventory list is usable.
			Assert.DoesNotContain(shop.GetInventoryItems(MenuOptionFilter.Other), item => item.Item.Template.ItemId == XpScroll && item.CanUseItem());
			lock (Account)
			{
				Assert.Contains(Account.ItemEffects, effect => effect.ItemId == XpScroll);
			}
		}

		[Fact]
		public void EquippingBoughtGearForTheClassThenSellingTheGearTakenOff()
		{
			// The class at the start, against which equipping is checked after the server's class
			// is changed.
			PlayerClass playerClass = Player.GetEquippedClass();
			BuyEquipableItemSliderItem face = (BuyEquipableItemSliderItem) shop.GetItemShopItems(MenuOptionFilter.Face)
				.First(item => item.MeetsClassRequirements() && !item.AlreadyOwnsItem() && item.GetGoldPrice() > 0);
			GoldAtLeast(face.GetGoldPrice());
			bool? purchased = null;
			face.BuyWithGold(result => purchased = result);
			Press(ButtonOptionType.OK);
			world.RunUntil(() => purchased == true && face.AlreadyOwnsItem());

			// The face worn now for this class; it comes off when the new one goes on and is sold
			// below.
			RenderItem worn = Player.PlayerInventory.GetEquippedItem(playerClass, EquipSlot.FACE);
			InventoryItemSliderItem newFace = shop.GetInventoryItems(MenuOptionFilter.Face)
				.First(item => !item.IsItemEquipped() && ((EquippableItem) item.Item).Appearance.Id == face.GetEmulatedEquipableItem().Appearance.Id);
			ResponseResult? used = null;
			// Put on as a second class (the server's, as after a switch): the face is one slot for all
			// classes, so the old one comes off and sells.
			lock (Account)
			{
				// Restored in the finally block below, so later tests see the original class on
				// the server.
				Account.PlayerClass = PlayerClass.THIEF;
			}
			try
			{
				newFace.UseItem(result => used = result);
				world.RunUntil(() => used != null);
			}
			finally
			{
				lock (Account)
				{
					Account.PlayerClass = playerClass;
				}
			}

			Assert.Equal(ResponseResult.SUCCESS, used);
			// The new face is now equipped for the original class on the client.
			Assert.Same(newFace.Item, Player.PlayerInventory.GetEquippedItem(playerClass, EquipSlot.FACE));
			lock (Account)
			{
				// On the server the new face lists the class in EquippedFor and the old face no
				// longer does.
				Assert.Contains(playerClass, Account.Items.Single(item => item.Oid == newFace.Item.UniqueId).EquippedFor);
				Assert.DoesNotContain(playerClass, Account.Items.Single(item => item.Oid == ((GameItem) worn).UniqueId).EquippedFor);
			}

			InventoryItemSliderItem oldFace = shop.GetInventoryItems(MenuOptionFilter.Face).First(item => item.Item == (GameItem) worn);
			Assert.False(oldFace.IsItemEquipped());
			int goldBefore = Player.PlayerCommonData.Gold;
			ResponseResult? sold = null;
			// SellItem returns true when the sale goes out; the callback gets the server's result.
			Assert.True(oldFace.SellItem(result => sold = result));
			world.RunUntil(() => sold != null);

			Assert.Equal(ResponseResult.SUCCESS, sold);
			Assert.False(Player.PlayerInventory.Items.ContainsKey(oldFace.Item.UniqueId));
			// Gold rises by the old face's template SellPrice.
			Assert.Equal(goldBefore + oldFace.Item.Template.SellPrice, Player.PlayerCommonData.Gold);
			Assert.Equal(Player.PlayerCommonData.Gold, Account.Gold);
			// The overload without a callback returns false for worn gear, sending nothing.
			Assert.False(shop.GetInventoryItems(MenuOptionFilter.Face).First(item => item.Item == newFace.Item).SellItem(), "worn gear is not sold");
		}

		// Skills and skill slots.

		[Fact]
		public void BuyingASkillThenEquippingAndUnequippingItInASlot()
		{
			// The cheapest skill on sale, so the least gold has to be provided.
			BuySkillSliderItem toBuy = shop.GetBuySkillSliderItems().OrderBy(item => item.GetGoldPrice()).First();
			Skill skill = toBuy.GetSkill();
			GoldAtLeast(skill.BuyCost);
			int goldBefore = Player.PlayerCommonData.Gold;
			ResponseResult? bought = null;

			toBuy.ConfirmBuySkill(result => bought = result);
			Press(ButtonOptionType.OK);
			world.RunUntil(() => bought != null);

			Assert.Equal(ResponseResult.SUCCESS, bought);
			Assert.True(Player.PlayerSkills.HasSkill(skill.SkillId));
			Assert.Equal(goldBefore - skill.BuyCost, Player.PlayerCommonData.Gold);
			Assert.Equal(Player.PlayerCommonData.Gold, Account.Gold);
			// The bought skill instance is gone from the for-sale list.
			Assert.DoesNotContain(shop.GetBuySkillSliderItems(), item => item.GetSkill() == skill);

			PlayerClass playerClass = Player.GetEquippedClass();
			// The first slot handler, which the checks below match as slot 0.
			EquipSkillSlotHandler slot = shop.GetEquipSkillSlotHandlers()[0];
			// The skill held before, put back at the end so other tests see the slot as it was.
			EquippedSkill before = slot.EquippedSkill;
			Assert.True(slot.EquipSkill(skill));
			// Waits until the slot's EquippedSkill object differs from the one held before.
			world.RunUntil(() => slot.EquippedSkill != before);
			Assert.Contains(Player.GetEquippedSkills(), equipped => equipped.Skill == skill && equipped.EquippedSlot == 0);
			lock (Account)
			{
				Assert.Contains(Account.EquippedSkills, equipped => equipped.SkillId == skill.SkillId && equipped.PlayerClass == playerClass && equipped.Slot == 0);
			}

			slot.UnequipSkill();
			world.RunUntil(() => slot.EquippedSkill == null);
			Assert.DoesNotContain(Player.GetEquippedSkills(), equipped => equipped.EquippedSlot == 0);
			lock (Account)
			{
				Assert.DoesNotContain(Account.EquippedSkills, equipped => equipped.PlayerClass == playerClass && equipped.Slot == 0);
			}

			// Restores only when the slot had a skill; an empty slot stays empty.
			if (before != null)
			{
				slot.EquipSkill(before.Skill);
				world.RunUntil(() => slot.EquippedSkill != null);
			}
		}

		/// <summary>
		/// What the class chooser does: CM_SWITCH_CLASS, and on success the class made active.
		/// </summary>
		private void SwitchClass(PlayerClass playerClass)
		{
			ResponseResult? switched = null;
			DuelingBladesInjector.IServerConnectionService.SwitchClass(playerClass, result => switched = result);
			world.RunUntil(() => switched != null);
			Assert.Equal(ResponseResult.SUCCESS, switched);
			// The client's active class is set only after the server reports SUCCESS, as the
			// assert above requires.
			DuelingBladesInjector.PlayerService.SetActiveClass(playerClass);
		}

		/// <summary>
		/// The trainer hall's lists (skills owned, skills for sale) sort by class: the equipped
		/// class's skills first, with a consistent comparer; as a novice and as a warrior.
		/// </summary>
		[Fact]
		public void TheSkillListsSortTheEquippedClassSkillsFirst()
		{
			bool ownedBefore;
			lock (Account)
			{
				// Remembers whether WARRIOR was owned; if not, it is given at level 1, otherwise
				// its level is kept.
				ownedBefore = Account.ClassProgression.ContainsKey(PlayerClass.WARRIOR);
				Account.ClassProgression[PlayerClass.WARRIOR] = ownedBefore ? Account.ClassProgression[PlayerClass.WARRIOR] : (byte) 1;
				// Sent to the newest session, which the client's connection is taken to be.
				GameServer.Handlers.SendClassProgressionInfo(world.Server.Sessions.Last());
			}
			try
			{
				world.RunUntil(() => Player.PlayerCommonData.OwnedClasses.Contains(PlayerClass.WARRIOR));
				foreach (PlayerClass playerClass in new[] { PlayerClass.NOVICE, PlayerClass.WARRIOR })
				{
					SwitchClass(playerClass);
					List<IClassedItem> owned = shop.GetInventorySkillItems().Cast<IClassedItem>().ToList();
					List<IClassedItem> forSale = shop.GetBuySkillSliderItems().Cast<IClassedItem>().ToList();
					Assert.Contains(owned.Concat(forSale), skill => skill.GetClass() == playerClass);
					foreach (List<IClassedItem> skills in new[] { owned, forSale })
					{
						foreach (IClassedItem a in skills)
						{
							// For every pair, the sign of a against b must be the opposite of b
							// against a: if a before b gives -1, b before a must give +1; a
							// against itself gives 0 both ways.
							Assert.All(skills, b => Assert.Equal(System.Math.Sign(a.CompareTo(b)), -System.Math.Sign(b.CompareTo(a))));
						}
						skills.Sort();
						// After sorting, skips the leading run of the equipped class's skills;
						// none of that class may appear after it.
						Assert.DoesNotContain(skills.SkipWhile(skill => skill.GetClass() == playerClass), skill => skill.GetClass() == playerClass);
					}
				}
			}
			finally
			{
				// Returns to NOVICE and removes WARRIOR only if this test added it.
				SwitchClass(PlayerClass.NOVICE);
				if (!ownedBefore)
				{
					lock (Account)
					{
						Account.ClassProgression.Remove(PlayerClass.WARRIOR);
						GameServer.Handlers.SendClassProgressionInfo(world.Server.Sessions.Last());
					}
					world.RunUntil(() => !Player.PlayerCommonData.OwnedClasses.Contains(PlayerClass.WARRIOR));
				}
			}
		}

		/// <summary>
		/// What the confirmed "buy skill slot" popup's OK does (InnMenuController's
		/// SkillSlotConfirmedButtonOption): a diamond purchase of "skill_slot".
		/// </summary>
		[Fact]
		public void BuyingASkillSlotWithDiamondsUnlocksOneMoreSlot()
		{
			DiamondPurchaseService purchases = DuelingBladesInjector.DiamondPurchaseService;
			// The price comes from the config, so the diamond check follows whatever the config
			// sets.
			int cost = GameConfig.GetIntParam("SKILL_SLOT_UNLOCK_COST");
			DiamondsAtLeast(cost);
			int diamondsBefore = Player.PlayerCommonData.Diamonds;
			byte slotsBefore = Player.PlayerCommonData.SkillEquipLevel;
			BuyWithDiamondsResult? result = null;
			// Kept in a variable so the same delegate can be removed from the event in finally.
			System.Action<string, BuyWithDiamondsResult> finalized = (commodity, r) => result = r;
			purchases.OnPurchaseFinalized += finalized;
			try
			{
				// True when the purchase request was started; the result arrives through
				// OnPurchaseFinalized.
				Assert.True(purchases.RequestPurchase("skill_slot"));
				world.RunUntil(() => result != null);
			}
			finally
			{
				purchases.OnPurchaseFinalized -= finalized;
			}

			Assert.Equal(BuyWithDiamondsResult.SUCCESS, result);
			Assert.Equal(slotsBefore + 1, Player.PlayerCommonData.SkillEquipLevel);
			Assert.Equal(diamondsBefore - cost, Player.PlayerCommonData.Diamonds);
			// One more handler than the level: from level 1, after the purchase the level is 2 and
			// the handlers number 3.
			Assert.Equal(slotsBefore + 2, shop.GetEquipSkillSlotHandlers().Count);
			Assert.Equal(Player.PlayerCommonData.SkillEquipLevel, Account.SkillEquipLevel);
		}

		// The rules: the shop's filters and overlays, XP bonus expiry.

		[Fact]
		public void TheShopsListOnlyTheSlotAskedInThePlayersGender()
		{
			Gender gender = Player.PlayerCommonData.Gender;
			List<BuyItemSliderItem> hair = shop.GetItemShopItems(MenuOptionFilter.Hair);
			List<BuyItemSliderItem> tops = shop.GetBlacksmithItems(MenuOptionFilter.Top);
			List<BuyItemSliderItem> other = shop.GetItemShopItems(MenuOptionFilter.Other);

			Assert.NotEmpty(hair);
			Assert.NotEmpty(tops);
			Assert.All(hair.Concat(tops).Cast<BuyEquipableItemSliderItem>(), item =>
			{
				// The icon name's part before the first underscore must equal the gender's name in
				// lower case.
				Assert.Equal(gender.ToString().ToLower(), item.GetIconName().Split('_')[0]);
			});
			Assert.All(hair.Cast<BuyEquipableItemSliderItem>(), item => Assert.Equal(EquipSlot.HAIR, item.GetEmulatedEquipableItem().EquipSlot));
			Assert.All(tops.Cast<BuyEquipableItemSliderItem>(), item => Assert.Equal(EquipSlot.TOP, item.GetEmulatedEquipableItem().EquipSlot));
			// The Other shop holds exactly the potion and the scroll, compared in id order.
			Assert.Equal(new[] { ApPotion, XpScroll }, other.Select(item => item.GetItemTemplate().ItemId).OrderBy(id => id));
			Assert.Empty(shop.GetItemShopItems(MenuOptionFilter.Weapon));
			// The blacksmith's list without a filter argument is expected to be empty.
			Assert.Empty(shop.GetBlacksmithItems());
		}

		/// <summary>
		/// The checks InnMenuNGUI's overlays show: "Already Owned" (gear owned in that look),
		/// "Requires CLASS" (gear of a class not owned; its buy buttons are off), "Already
		/// Equipped" (worn gear in the inventory).
		/// </summary>
		[Fact]
		public void TheOverlaysTellOwnedGearOtherClassesGearAndWornGear()
		{
			List<BuyItemSliderItem> weapons = shop.GetBlacksmithItems(MenuOptionFilter.Weapon);
			// Template 1001, which the asserts below expect the character to own and wear.
			BuyItemSliderItem stick = weapons.Single(item => item.GetItemTemplate().ItemId == 1001);
			// The first weapon whose class the character doesn't own.
			BuyItemSliderItem sword = weapons.First(item => !Player.PlayerCommonData.OwnedClasses.Contains(item.GetClass()));
			// Enough gold is given so that the buy button being off comes from the class rule, not
			// the price.
			GoldAtLeast(sword.GetGoldPrice());

			Assert.True(stick.AlreadyOwnsItem());
			Assert.False(stick.IsBuyWithGoldButtonActive());
			Assert.False(sword.AlreadyOwnsItem());
			Assert.False(sword.MeetsClassRequirements());
			Assert.False(sword.IsBuyWithGoldButtonActive());
			sword.BuyWithGold(result => { });
			// Buying gear of an unowned class opens no popup, so no purchase can be confirmed.
			Assert.False(popups.IsDisplayingPopup());

			InventoryItemSliderItem wornStick = shop.GetInventoryItems(MenuOptionFilter.Weapon).Single(item => item.Item.Template.ItemId == 1001);
			Assert.True(wornStick.IsItemEquipped());
			Assert.False(wornStick.SellItem());
		}

		/// <summary>
		/// An XP bonus lasts its template's hours from its start; the GlobalTimer ends it then, and
		/// one already over when it arrives is not started.
		/// </summary>
		[Fact]
		public void AnXpBonusEndsWhenItsDurationIsOver()
		{
			ItemEffectsService effects = DuelingBladesInjector.ItemEffectsService;
			DurationItemTemplate scroll = (DurationItemTemplate) DuelingBladesInjector.ItemTemplateData.ItemTemplates[XpScroll];
			// Hours to milliseconds: 24 h gives 24 × 3600 × 1000 = 86,400,000.
			long duration = (long) (scroll.DurationHours * 3600 * 1000);
			long now = System.DateTimeOffset.UtcNow.ToUnixTimeMilliseconds();
			ItemEffect running = effects.GetItemEffect(ItemType.XP_BONUS);

			// Started a second more than its duration ago, so it is already over: it isn't started
			// and the running effect stays.
			effects.AddItemEffect(scroll, now - duration - 1000);
			Assert.Same(running, effects.GetItemEffect(ItemType.XP_BONUS));

			// Started so that half a second remains: it starts, and the GlobalTimer must end it
			// within RunUntil's 10 s.
			effects.AddItemEffect(scroll, now - duration + 500);
			Assert.Same(scroll, effects.GetItemEffect(ItemType.XP_BONUS).ItemTemplate);
			world.RunUntil(() => effects.GetItemEffect(ItemType.XP_BONUS) == ItemEffect.NULL_EFFECT);
		}
	}
}
