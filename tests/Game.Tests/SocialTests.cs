using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using CalvoTra.DuelingBlades.Config;
using CalvoTra.DuelingBlades.Facebook;
using CalvoTra.DuelingBlades.Friends;
using CalvoTra.DuelingBlades.Injection;
using CalvoTra.DuelingBlades.Mail;
using CalvoTra.DuelingBlades.Mail.ActionHandlers;
using CalvoTra.DuelingBlades.MainMenu;
using CalvoTra.DuelingBlades.Notifications;
using CalvoTra.DuelingBlades.Player;
using CalvoTra.DuelingBlades.Player.Animation;
using CalvoTra.DuelingBlades.Popup_Window;
using CalvoTra.DuelingBlades.Popup_Window.Options;
using CalvoTra.DuelingBlades.Popup_Window.Options.Buttons;
using CalvoTra.DuelingBlades.Popup_Window.Options.Sliders;
using CalvoTra.DuelingBlades.Popup_Window.Options.ToggleButtons;
using CalvoTra.DuelingBlades.Purchase;
using CalvoTra.Duelingblades.Friends;
using CalvoTra.UnityCommons.Util.Window;
using GameServer;
using Prime31;
using UnityEngine;
using Xunit;

namespace Game.Tests
{
	/// <summary>
	/// Popups, stores, mail and allies, as the started game runs them against the stand-in server.
	/// </summary>
	[Collection("World")]
	public class SocialTests
	{
		private readonly GameWorld world;
		private readonly PopupService popups = DuelingBladesInjector.PopupService;
		private readonly PopupWindowUnityGUI gui = GameObject.Find("_GameContainerGUI").GetComponent<PopupWindowUnityGUI>();

		public SocialTests(GameWorld world)
		{
			this.world = world;
			popups.ClearPopupQueue();
			popups.CloseDisplayedPopup();
		}

		private GamePlayer Player
		{
			get { return DuelingBladesInjector.CharactersDataContainer.ActivePlayer; }
		}

		private static object Field(object target, string name)
		{
			return target.GetType().GetField(name, BindingFlags.Instance | BindingFlags.NonPublic | BindingFlags.Public).GetValue(target);
		}

		/// <summary>
		/// The popup the Unity GUI shows (null when none), after one drawing pass.
		/// </summary>
		private Popup? Shown()
		{
			if (!(bool) Field(gui, "is_on"))
			{
				return null;
			}
			typeof(PopupWindowUnityGUI).GetMethod("OnGUI", BindingFlags.Instance | BindingFlags.NonPublic).Invoke(gui, null);
			return (Popup) ((PopupWindowTemplate) Field(gui, "windowTemplate")).id;
		}


		/// <summary>
		/// Clicks a button of the shown popup: the handler its template's button runs.
		/// </summary>
		private void Click(ButtonOptionType button)
		{
			((Dictionary<ButtonOptionType, ButtonOption>) Field(gui, "popupButtonHandlers"))[button].HandleEvent();
		}

		/// <summary>
		/// Runs with the config's FACEBOOK_ITEMS_ENABLED on (the shipped dev config has it off).
		/// </summary>
		private static void WithStores(Action action)
		{
			var config = (Dictionary<string, string>) typeof(GameConfig).GetField("configVariables", BindingFlags.Static | BindingFlags.NonPublic).GetValue(null);
			string before = config["FACEBOOK_ITEMS_ENABLED"];
			config["FACEBOOK_ITEMS_ENABLED"] = "true";
			try
			{
				action();
			}
			finally
			{
				config["FACEBOOK_ITEMS_ENABLED"] = before;
			}
		}

		/// <summary>
		/// Gives the server's account diamonds and tells the client (SM_CHARACTER_UPDATE).
		/// </summary>
		private void EnsureDiamonds(int atLeast)
		{
			if (Player.PlayerCommonData.Diamonds < atLeast)
			{
				Session session = world.Server.Sessions.Last();
				lock (world.Server.Account)
				{
					world.Server.Account.Diamonds += atLeast;
					Handlers.SendCharacterUpdate(session, diamonds: true);
				}
				world.RunUntil(() => Player.PlayerCommonData.Diamonds >= atLeast);
			}
		}

		[Fact]
		public void PopupsLayOutFromTheirTemplatesAndClosingOneShowsTheNext()
		{
			popups.DisplayError("Sword broke");
			popups.DisplayInformation("Welcome back");
			popups.DisplayLoading("Loading the inn...");
			Assert.Equal(Popup.ERROR, Shown());
			Assert.Equal(new[] { "Error", "Sword broke" }, GameWorld.PopupMessages());
			Assert.True(popups.IsDisplayingPopup());

			Click(ButtonOptionType.CLOSE_POPUP);
			Assert.Equal(Popup.INFORM, Shown());
			Assert.Equal(new[] { "Welcome back" }, GameWorld.PopupMessages());
			Click(ButtonOptionType.CLOSE_POPUP);
			Assert.Equal(Popup.LOADING, Shown());
			Assert.Equal(new[] { "Loading the inn..." }, GameWorld.PopupMessages());

			// Loading and blocking popups have no button: code closes them.
			bool confirmed = false;
			popups.DisplayBlockingMessage("Please wait");
			popups.DisplayConfirmation("Sell the stick?", new Confirm(() => confirmed = true));
			popups.CloseDisplayedPopup();
			Assert.Equal(Popup.MSG_BLOCKING, Shown());
			popups.CloseDisplayedPopup();
			Assert.Equal(Popup.CONFIRM, Shown());
			Assert.Equal(new[] { "Sell the stick?" }, GameWorld.PopupMessages());
			Click(ButtonOptionType.OK);
			Assert.True(confirmed);
			Assert.Null(Shown());
			Assert.False(popups.IsDisplayingPopup());

			// The animation loader's error on a device without the bundles, as on a fresh device: it
			// is drawn with the error's close button, which closes it and quits the game.
			string device = Application.persistentDataPath;
			Application.persistentDataPath = System.IO.Path.Combine(System.IO.Path.GetTempPath(), "fresh-device-" + Environment.ProcessId);
			try
			{
				AnimationLoaderImpl loader = new AnimationLoaderImpl { popupService = popups, charactersDataContainer = DuelingBladesInjector.CharactersDataContainer };
				loader.ForceLoadAnimations(Player.PlayerCommonData.Gender, Player.CreatureGameObject, "idle");
				world.RunUntil(() => loader.Update() == 0 && popups.IsDisplayingPopup());
				Assert.Equal(Popup.ERROR, Shown());
				Assert.Equal(new[] { "Error", "There was an error loading your character. Please contact support" }, GameWorld.PopupMessages());
				Click(ButtonOptionType.CLOSE_POPUP);
				Assert.Null(Shown());
				Assert.True(Application.quitRequested);
			}
			finally
			{
				Application.persistentDataPath = device;
				Application.quitRequested = false;
			}
		}

		/// <summary>
		/// Confirms and closes the popup, as a confirmation's own option does.
		/// </summary>
		private class Confirm : ButtonOption
		{
			private readonly Action action;

			public Confirm(Action action) : base(ButtonOptionType.OK)
			{
				this.action = action;
			}

			public override void HandleEvent()
			{
				DuelingBladesInjector.PopupService.CloseDisplayedPopup();
				action();
			}
		}

		[Fact]
		public void TheOptionsPopupsCloseButtonShowsTheNextPopup()
		{
			PopupWindow window = DuelingBladesInjector.PopupWindow;
			var graphics = new GraphicsPlayerPrefsOption((int) GraphicsQualityId.HIGH);
			window.Enable_Popup(Popup.OPTIONS_SETTINGS, new TextOption(TextOptionType.MESSAGE, string.Empty), new MusicVolumeOption(), new SFXVolumeOption(),
				new GraphicsLowOption(graphics), new GraphicsMediumOption(graphics), new GraphicsHighOption(graphics));
			popups.DisplayInformation("Saved");
			Assert.Equal(Popup.OPTIONS_SETTINGS, Shown());
			Assert.Equal(new[] { "Options" }, GameWorld.PopupMessages());
			Assert.False((bool) Field(gui, "is_buttonClose_disable"));

			// The template's close button (Draw_CloseButton) closes the Unity GUI itself.
			gui.Disable_Popup();
			Assert.Equal(Popup.INFORM, Shown());
			Assert.Equal(new[] { "Saved" }, GameWorld.PopupMessages());
			popups.CloseDisplayedPopup();
			Assert.False(popups.IsDisplayingPopup());
		}

		[Fact]
		public void PopupsWaitInTheOrderTheyCameAndAClearedQueueShowsNoMore()
		{
			popups.DisplayInformation("first");
			popups.DisplayError("second");
			popups.DisplayInformation("third");
			var seen = new List<string>();
			while (Shown() != null)
			{
				seen.Add(GameWorld.PopupMessages().Last());
				popups.CloseDisplayedPopup();
			}
			Assert.Equal(new[] { "first", "second", "third" }, seen);

			popups.DisplayInformation("shown");
			popups.DisplayInformation("dropped");
			popups.ClearPopupQueue();
			popups.CloseDisplayedPopup();
			Assert.Null(Shown());
			Assert.False(popups.IsDisplayingPopup());
		}

		[Fact]
		public void TheStoresAreShownOnlyWithFacebookItemsEnabled()
		{
			popups.DisplayNeedAp();
			popups.DisplayBuyGold();
			Assert.Null(Shown());
			popups.DisplayBuyDiamond("TEST");
			Assert.Equal(Popup.ERROR, Shown());
			popups.CloseDisplayedPopup();
		}

		[Fact]
		public void TheNeedApStoreBuysApWithDiamonds()
		{
			EnsureDiamonds(2);
			int apBefore = Player.PlayerCommonData.Ap, diamondsBefore = Player.PlayerCommonData.Diamonds;
			WithStores(() =>
			{
				popups.DisplayNeedAp();
				Assert.Equal(Popup.NEED_AP, Shown());
				Assert.Equal(new[] { "Not enough AP", apBefore.ToString() }, GameWorld.PopupMessages());
				Click(ButtonOptionType.PURCHASE_10_AP);
				Assert.Equal(Popup.MSG_BLOCKING, Shown());
				world.RunUntil(() => !popups.IsDisplayingPopup());
			});
			Assert.Equal(apBefore + 10, Player.PlayerCommonData.Ap);
			Assert.Equal(diamondsBefore - GameConfig.GetIntParam("AP_10_COST"), Player.PlayerCommonData.Diamonds);
			Assert.Equal(Player.PlayerCommonData.Diamonds, world.Server.Account.Diamonds);
		}

		[Fact]
		public void TheGoldStoreBuysGoldWithDiamondsAndSendsThePoorToTheDiamondStore()
		{
			EnsureDiamonds(4);
			int goldBefore = Player.PlayerCommonData.Gold, diamondsBefore = Player.PlayerCommonData.Diamonds;
			WithStores(() =>
			{
				popups.DisplayBuyGold();
				Assert.Equal(Popup.BUY_GOLD, Shown());
				Click(ButtonOptionType.PURCHASE_8400_GOLD);
				world.RunUntil(() => !popups.IsDisplayingPopup());
				Assert.Equal(goldBefore + 8400, Player.PlayerCommonData.Gold);
				Assert.Equal(diamondsBefore - GameConfig.GetIntParam("GOLD_8400_COST"), Player.PlayerCommonData.Diamonds);

				// Too few diamonds for the biggest pack: the diamond store instead, no request.
				int goldNow = Player.PlayerCommonData.Gold;
				Player.PlayerCommonData.Diamonds = 0;
				popups.DisplayBuyGold();
				Click(ButtonOptionType.PURCHASE_48000_GOLD);
				Assert.Equal(Popup.BUY_DIAMOND, Shown());
				Assert.Contains("$0.99", GameWorld.PopupMessages());
				popups.CloseDisplayedPopup();
				Player.PlayerCommonData.Diamonds = world.Server.Account.Diamonds;
				Assert.Equal(goldNow, world.Server.Account.Gold);
			});
		}

		[Fact]
		public void BuyingDiamondsWithoutBillingShowsTheStoresRefusal()
		{
			WithStores(() =>
			{
				popups.DisplayBuyDiamond("MAIN_MENU");
				Assert.Equal(Popup.BUY_DIAMOND, Shown());
				Click(ButtonOptionType.PURCHASE_20_DIAMOND);
				world.RunUntil(() => Shown() == Popup.ERROR);
				Assert.Equal(new[] { "Error", "You don't have permissions to make purchases at this time!" }, GameWorld.PopupMessages());
				popups.CloseDisplayedPopup();
			});
		}

		[Fact]
		public void AGooglePlayPurchaseIsCreditedOnceTheServerVerifiesIt()
		{
			MobilePurchaseService store = DuelingBladesInjector.MobilePurchaseService;
			int diamondsBefore = Player.PlayerCommonData.Diamonds;
			string order = "{\"orders\":[{\"orderId\":\"GPA." + Guid.NewGuid() + "\",\"productId\":\"" + MobileProductIdUtil.AndroidDiamonds55PurchaseIdStr + "\"}]}";
			IABAndroidManager.ReportBillingSupported(true);
			try
			{
				// Unpaid: the server refuses the order.
				store.PurchaseItem(MobileProductIdUtil.AndroidDiamonds55PurchaseIdStr);
				IABAndroidManager.ReportPurchaseVerified(order, "SIGNATURE");
				world.RunUntil(() => Shown() == Popup.ERROR);
				Assert.Equal(diamondsBefore, Player.PlayerCommonData.Diamonds);
				popups.CloseDisplayedPopup();

				Handlers.GoogleOrdersPaid = true;
				store.PurchaseItem(MobileProductIdUtil.AndroidDiamonds55PurchaseIdStr);
				Assert.Equal(Popup.MSG_BLOCKING, Shown());
				IABAndroidManager.ReportPurchaseVerified(order, "SIGNATURE");
				world.RunUntil(() => Shown() == Popup.INFORM);
				Assert.Equal(new[] { "Thank you! Your purchase has been approved and finalized!" }, GameWorld.PopupMessages());
				Assert.Equal(diamondsBefore + 55, Player.PlayerCommonData.Diamonds);
				popups.CloseDisplayedPopup();
			}
			finally
			{
				Handlers.GoogleOrdersPaid = false;
				IABAndroidManager.ReportBillingSupported(false);
			}
		}

		/// <summary>
		/// The accept button's handler of the inbox row of the mail.
		/// </summary>
		private static MailActionHandler AcceptButton(long mailId)
		{
			List<WindowItem> rows = DuelingBladesInjector.MailWindowItemFactory.CreateMailWindowItems(new MailWindowDrawInfo());
			List<long> ids = DuelingBladesInjector.CharactersDataContainer.ActivePlayer.PlayerMail.Mail.Keys.ToList();
			return (MailActionHandler) Field(rows[ids.IndexOf(mailId)], "mailActionHandler");
		}

		[Fact]
		public void AcceptingMailCreditsItsGiftAndRemovesIt()
		{
			PlayerMail mail = Player.PlayerMail;
			mail.MarkMailRead();
			GameServer.Mail ap = Handlers.SendNewMail(world.Server, 100002, PlatformType.FACEBOOK, MailType.AP, 3);
			GameServer.Mail gold = Handlers.SendNewMail(world.Server, 100003, PlatformType.FACEBOOK, MailType.GOLD, 250);
			world.RunUntil(() => mail.Mail.ContainsKey(gold.MailId));
			Assert.True(mail.HasUnreadMail());
			Assert.Equal(100002, mail.Mail[ap.MailId].SenderPlayerId.PlatformId);

			int apBefore = Player.PlayerCommonData.Ap, goldBefore = Player.PlayerCommonData.Gold;
			AcceptButton(ap.MailId).doMailAction();
			world.RunUntil(() => !mail.Mail.ContainsKey(ap.MailId));
			AcceptButton(gold.MailId).doMailAction();
			world.RunUntil(() => !mail.Mail.ContainsKey(gold.MailId));
			Assert.Equal(apBefore + 3, Player.PlayerCommonData.Ap);
			Assert.Equal(goldBefore + 250, Player.PlayerCommonData.Gold);
			Assert.Equal(Player.PlayerCommonData.Gold, world.Server.Account.Gold);
			Assert.DoesNotContain(world.Server.Account.Mail, m => m.MailId == ap.MailId || m.MailId == gold.MailId);
			mail.MarkMailRead();
		}

		[Fact]
		public void AcceptingMailTheServerNoLongerHasShowsTheError()
		{
			GameServer.Mail gift = Handlers.SendNewMail(world.Server, 100002, PlatformType.FACEBOOK, MailType.GOLD, 40);
			world.RunUntil(() => Player.PlayerMail.Mail.ContainsKey(gift.MailId));
			lock (world.Server.Account)
			{
				world.Server.Account.Mail.RemoveAll(m => m.MailId == gift.MailId);
			}
			int goldBefore = Player.PlayerCommonData.Gold;
			AcceptButton(gift.MailId).doMailAction();
			world.RunUntil(() => Shown() == Popup.ERROR);
			Assert.Equal(new[] { "Error", "An server error has occured, please try again." }, GameWorld.PopupMessages());
			Assert.True(Player.PlayerMail.Mail.ContainsKey(gift.MailId));
			Assert.Equal(goldBefore, Player.PlayerCommonData.Gold);
			popups.CloseDisplayedPopup();
			Player.PlayerMail.Mail.Remove(gift.MailId);
			Player.PlayerMail.MarkMailRead();
		}

		[Fact]
		public void AnXpMailGetsNoInboxRowAndTheOtherMailsDo()
		{
			PlayerMail mail = Player.PlayerMail;
			GameServer.Mail xp = Handlers.SendNewMail(world.Server, 100002, PlatformType.FACEBOOK, MailType.XP, 50);
			GameServer.Mail gold = Handlers.SendNewMail(world.Server, 100003, PlatformType.FACEBOOK, MailType.GOLD, 20);
			try
			{
				world.RunUntil(() => mail.Mail.ContainsKey(xp.MailId) && mail.Mail.ContainsKey(gold.MailId));
				// The inbox draws each row every frame; the XP mail has nothing to show.
				List<WindowItem> rows = DuelingBladesInjector.MailWindowItemFactory.CreateMailWindowItems(new MailWindowDrawInfo());
				Assert.Equal(mail.Mail.Count - 1, rows.Count);
				foreach (WindowItem row in rows)
				{
					row.Draw(0, 0);
				}
			}
			finally
			{
				lock (world.Server.Account)
				{
					world.Server.Account.Mail.RemoveAll(m => m.MailId == xp.MailId || m.MailId == gold.MailId);
				}
				mail.Mail.Remove(xp.MailId);
				mail.Mail.Remove(gold.MailId);
				mail.MarkMailRead();
			}
		}

		private static int nextAllyId = 200001;

		private Ally NewAlly(string name, bool online, byte level)
		{
			return new Ally { UserId = nextAllyId++, PlatformType = world.Server.Account.PlatformType, Name = name, Online = online, Level = level, Bp = 10 * level };
		}

		private static FbAlly Known(Ally ally)
		{
			return DuelingBladesInjector.FriendsManager.GetAllies().FirstOrDefault(a => a.FriendInfo.PlayerId.PlatformId == ally.UserId);
		}

		private static void DrainNotifications()
		{
			while (DuelingBladesInjector.NotificationService.GetNextNotification() != null)
			{
			}
		}

		/// <summary>
		/// The main menu with its allies window as the menu scene would hold them (the scene isn't
		/// written): the window with its grid and camera, and the ally row template with the widgets
		/// a row fills.
		/// </summary>
		private static MainMenuNGUI AlliesWindow()
		{
			GameObject row = new GameObject("Friend_Item");
			row.AddComponent<ItemDraggableScript>();
			GameObject panel = new GameObject("Panel");
			panel.transform.parent = row.transform;
			foreach (string widget in new[] { "Label_OnlineStatus", "Label_level", "Label_name", "Button_Fight", "Button_Gift", "Sprite_Ally_Image" })
			{
				GameObject child = new GameObject(widget);
				child.transform.parent = panel.transform;
				if (widget.StartsWith("Label_"))
				{
					child.AddComponent<UILabel>();
				}
			}
			MainMenuNGUI menu = new GameObject("MainMenuNGUI").AddComponent<MainMenuNGUI>();
			menu.enabled = false;
			menu.alliesWindow = new MainMenuNGUI.AlliesWindow
			{
				AlliesWindowGUI = new GameObject("AlliesWindow"), AllyItemTemplate = row,
				AllieItemsGrid = new GameObject("AlliesGrid").AddComponent<UIGrid>(), DragableCamera = new GameObject("AlliesCamera").AddComponent<UIDraggableCamera>()
			};
			menu.alliesWindow.AllieItemsGrid.transform.parent = menu.alliesWindow.AlliesWindowGUI.transform;
			return menu;
		}

		/// <summary>
		/// Clicks the menu's Allies button at a level that unlocks it; returns the names on the
		/// window's rows.
		/// </summary>
		private List<string> OpenAllies(MainMenuNGUI menu)
		{
			PlayerExp exp = Player.PlayerCommonData.Exp;
			byte level = exp.Level;
			exp.SetLevel((byte) Math.Max((int) level, MainMenuLockManager.FRIENDS_UNLOCK_LEVEL));
			try
			{
				menu.OnClick_Allies(null);
			}
			finally
			{
				exp.SetLevel(level);
			}
			return menu.alliesWindow.AllieItemsGrid.transform.Cast<Transform>().Select(row => row.FindChild("Panel/Label_name").GetComponent<UILabel>().text).ToList();
		}

		[Fact]
		public void AlliesAreSortedAndTheirStatusChangesAreNotified()
		{
			FriendsManager friends = DuelingBladesInjector.FriendsManager;
			NotificationService notifications = DuelingBladesInjector.NotificationService;
			Ally low = NewAlly("Lowly", true, 2), high = NewAlly("Highly", false, 9), mid = NewAlly("Middling", true, 5);
			lock (world.Server.Account)
			{
				world.Server.Account.Allies.AddRange(new[] { low, high, mid });
			}
			Handlers.SendAllies(world.Server);
			world.RunUntil(() => Known(mid) != null);
			List<string> order = friends.GetAllies().Where(a => new[] { low, high, mid }.Any(x => x.UserId == a.FriendInfo.PlayerId.PlatformId)).Select(a => a.FriendInfo.Name).ToList();
			Assert.Equal(new[] { "Middling", "Lowly", "Highly" }, order);
			MainMenuNGUI menu = AlliesWindow();
			Assert.Equal(friends.GetAllies().Select(a => a.FriendInfo.Name).OrderBy(n => n), OpenAllies(menu).OrderBy(n => n));
			menu.alliesWindow.AlliesWindowGUI.SetActiveRecursively(false);

			DrainNotifications();
			Handlers.SetAllyStatus(world.Server, high, true);
			world.RunUntil(() => Known(high).Online);
			Assert.Equal("Your ally Highly just logged in.", notifications.GetNextNotification());
			Ally newcomer = NewAlly("Newcomer", true, 1);
			Handlers.SetAllyStatus(world.Server, newcomer, true);
			world.RunUntil(() => Known(newcomer) != null);
			Assert.Equal("Your friend Newcomer just started playing!", notifications.GetNextNotification());
			Handlers.SetAllyStatus(world.Server, low, false);
			world.RunUntil(() => !Known(low).Online);
			Assert.Null(notifications.GetNextNotification());
			Assert.True(friends.GetAllies().IndexOf(Known(high)) < friends.GetAllies().IndexOf(Known(low)));

			// Reopened, the window gets a row for the newcomer, who sorts before the known Lowly.
			Assert.True(friends.GetAllies().IndexOf(Known(newcomer)) < friends.GetAllies().IndexOf(Known(low)));
			List<string> rows = OpenAllies(menu);
			Assert.Equal(friends.GetAllies().Select(a => a.FriendInfo.Name).OrderBy(n => n), rows.OrderBy(n => n));
			Assert.Contains("Newcomer", rows);
			UILabel lowStatus = menu.alliesWindow.AllieItemsGrid.transform.Cast<Transform>().Single(row => row.FindChild("Panel/Label_name").GetComponent<UILabel>().text == "Lowly").FindChild("Panel/Label_OnlineStatus").GetComponent<UILabel>();
			Assert.Equal("Offline", lowStatus.text);
			foreach (GameObject shown in new[] { menu.alliesWindow.AlliesWindowGUI, menu.alliesWindow.AllyItemTemplate, menu.alliesWindow.DragableCamera.gameObject, menu.gameObject })
			{
				UnityEngine.Object.Destroy(shown);
			}

			// With the menu gone, a status change leaves its rows alone.
			world.RunUntil(() => !menu);
			Handlers.SetAllyStatus(world.Server, low, true);
			world.RunUntil(() => Known(low).Online);
			Assert.Equal("Offline", lowStatus.text);
		}

		[Fact]
		public void GiftingApToAnAllyStartsItsCooldownAndAtMost25AlliesCanWaitInOne()
		{
			Ally ally = NewAlly("Giver", true, 3);
			Handlers.SetAllyStatus(world.Server, ally, true);
			world.RunUntil(() => Known(ally) != null);
			DrainNotifications();
			FbAlly fbAlly = Known(ally);
			Assert.True(fbAlly.CanGiveAP());

			GameObject bar = new GameObject("MainMenuBottomGUI");
			try
			{
				MainMenuBottomGUIConnector connector = bar.AddComponent<MainMenuBottomGUIConnector>();
				var entry = (MainMenuBottomGUIConnector.AllyEntry) connector.Friends.First(f => f is MainMenuBottomGUIConnector.AllyEntry && ((MainMenuBottomGUIConnector.AllyEntry) f).fbAlly == fbAlly);
				connector.GiveAp(entry);
			}
			finally
			{
				UnityEngine.Object.Destroy(bar);
			}
			world.RunUntil(() => world.Server.Account.ApGiftsGiven.Contains(ally.UserId));
			Assert.False(fbAlly.CanGiveAP());
			Assert.StartsWith("23 hours 59 minutes", fbAlly.getTimeToNextGiftString());
			long delay = GameConfig.GetLongParam("GIVE_AP_DELAY_TIME");
			fbAlly.TimeOfLastApGiftInMs -= delay + 1;
			Assert.True(fbAlly.CanGiveAP());

			// The cap counts the allies still in their cooldown: fewer than 25.
			FriendsManager friends = DuelingBladesInjector.FriendsManager;
			List<FbAlly> allies = friends.GetAllies();
			List<FbAlly> saved = allies.ToList();
			try
			{
				long now = CalvoTra.UnityCommons.Util.DateUtil.ServerTime.GetServerTime();
				allies.Clear();
				allies.AddRange(Enumerable.Range(0, 25).Select(i => new FbAlly { FriendInfo = new FbFriend { Name = "Gifted" }, TimeOfLastApGiftInMs = i == 0 ? now - delay - 1 : now }));
				Assert.True(friends.CanGiftAllies());
				allies[0].TimeOfLastApGiftInMs = now;
				Assert.False(friends.CanGiftAllies());
			}
			finally
			{
				allies.Clear();
				allies.AddRange(saved);
			}
		}

		[Fact]
		public void TheBottomBarsFoesTabShowsAPageOfFewerFoesThanItHolds()
		{
			// The bar with its connector, switched off (its art comes from the menu scene), started
			// as the engine starts it.
			GameObject bar = new GameObject("MainMenuBottomGUI");
			try
			{
				MainMenuBottomGUIConnector connector = bar.AddComponent<MainMenuBottomGUIConnector>();
				MainMenuBottomGUI gui = bar.AddComponent<MainMenuBottomGUI>();
				connector.enabled = gui.enabled = false;
				bar.SendMessage("Start");
				Assert.True(connector.Foes.Length < gui.NumberOfEntries);

				// What the foes tab's button sets, then the entries the bar draws.
				foreach (var field in new Dictionary<string, object> { { "isFriendTabActive", false }, { "modified", true }, { "position", 0 } })
				{
					typeof(MainMenuBottomGUI).GetField(field.Key, BindingFlags.Instance | BindingFlags.NonPublic).SetValue(gui, field.Value);
				}
				var page = (FriendFoeEntry[]) typeof(MainMenuBottomGUI).GetMethod("GetEntriesToDisplay", BindingFlags.Instance | BindingFlags.NonPublic).Invoke(gui, null);
				Assert.Equal(connector.Foes, page);
			}
			finally
			{
				UnityEngine.Object.Destroy(bar);
			}
		}

		[Fact]
		public void AnAllysChallengeCanBeDeclinedOrTakenBack()
		{
			Ally ally = NewAlly("Challenger", true, 4);
			Handlers.SetAllyStatus(world.Server, ally, true);
			world.RunUntil(() => Known(ally) != null);
			DrainNotifications();
			int responses = world.Server.Account.DuelResponses.Count;

			Handlers.ChallengeFromAlly(world.Server, ally, 30);
			world.RunUntil(() => Shown() == Popup.YOU_HAVE_BEEN_CHALLENGED);
			Assert.Equal(new[] { "You have been challenged", "Challenger" }, GameWorld.PopupMessages());
			Click(ButtonOptionType.CANCEL_DUEL);
			world.RunUntil(() => world.Server.Account.DuelResponses.Count > responses);
			Assert.False(world.Server.Account.DuelResponses.Last());
			Assert.Null(Shown());

			Handlers.ChallengeFromAlly(world.Server, ally, 30);
			world.RunUntil(() => Shown() == Popup.YOU_HAVE_BEEN_CHALLENGED);
			Handlers.CancelChallenge(world.Server);
			world.RunUntil(() => Shown() == Popup.INFORM);
			Assert.Equal(new[] { "Challenger cancelled the duel." }, GameWorld.PopupMessages());
			popups.CloseDisplayedPopup();
			Assert.Equal(responses + 1, world.Server.Account.DuelResponses.Count);
		}

		/// <summary>
		/// A Game Center friend's profile, as a signed in Game Center would load it.
		/// </summary>
		private class Profile : UnityEngine.SocialPlatforms.IUserProfile
		{
			public string id { get; set; }
			public string userName { get; set; }
			public Texture2D image { get; set; }
		}

		[Fact]
		public void GameCenterFriendsWhoPlayBecomeAlliesWithTheirGameCenterNames()
		{
			// The Game Center stand-in signs nobody in: the friends LoadFriends would load are put
			// where it keeps them, and their ids go out as CharactersDataContainer sends them.
			var friends = DuelingBladesInjector.GameCenterConnect.Friends;
			Ally playing = NewAlly("ServerName", false, 6);
			playing.GameCenterId = "G:" + playing.UserId;
			lock (world.Server.Account)
			{
				world.Server.Account.Allies.Add(playing);
			}
			friends[playing.GameCenterId] = new Profile { id = playing.GameCenterId, userName = "Kenji", image = new Texture2D(32, 32) };
			friends["G:notplaying"] = new Profile { id = "G:notplaying", userName = "Nobody" };
			try
			{
				DuelingBladesInjector.IConnection.SendPacket(new CalvoTra.DuelingBlades.GameCenter.CM.CM_REQUEST_GAMECENTER_FRIENDS_TEMPLATE(friends.Keys.ToArray()));
				world.RunUntil(() => Known(playing) != null);
				var ally = (CalvoTra.DuelingBlades.GameCenter.PacketData.GameCenterAlly) Known(playing);
				Assert.Equal("Kenji", ally.FriendInfo.Name);
				Assert.Same(friends[playing.GameCenterId].image, ally.Picture);
				Assert.Equal(6, ally.Level);
				Assert.DoesNotContain(DuelingBladesInjector.FriendsManager.GetAllies(), a => a.FriendInfo.Name == "Nobody");
			}
			finally
			{
				friends.Clear();
			}
		}

		[Fact]
		public void ThePagesReportsReachTheServer()
		{
			GameObject page = GameObject.Find("FacebookConnector");
			PlatformService platform = DuelingBladesInjector.PlatformService;
			page.SendMessage("OnFriendsInvited", "100001:300001,300002");
			platform.LastFeedId = "100001_feed";
			platform.LastFeedType = WallPostType.EXP;
			page.SendMessage("OnFeedPosted", "");
			page.SendMessage("HandleFeedId", "100009_feed");
			int checks = world.Server.Account.KongregatePurchaseChecks;
			page.SendMessage("OnKongregatePurchase", "");
			world.RunUntil(() => world.Server.Account.KongregatePurchaseChecks > checks);
			Assert.Contains(300001L, world.Server.Account.InvitedFriends);
			Assert.Contains(300002L, world.Server.Account.InvitedFriends);
			Assert.Contains("100001_feed:EXP", world.Server.Account.PostedFeeds);
			Assert.Contains("100009_feed", world.Server.Account.HandledFeedIds);
			Assert.Equal(world.Server.Account.Diamonds, Player.PlayerCommonData.Diamonds);
		}
	}
}
