/*
 * Builds every in-game popup by packing text, image and button options into an array and passing
 * it, with a Popup kind, to the popupWindowGUI field's Enable_Popup. The public fields are
 * assigned from outside and none is null-checked, so each method needs the fields it touches to be
 * set before it runs. Init hooks the level-up event, after which ShowLevelUpPopup runs on each
 * level-up. The AP and gold price fields are reloaded from GameConfig on each DisplayNeedAp or
 * DisplayBuyGold call, just before the buy options read them.
 */
using System.Linq;
using CalvoTra.DuelingBlades.Account;
using CalvoTra.DuelingBlades.Config;
using CalvoTra.DuelingBlades.DataContainers;
using CalvoTra.DuelingBlades.Facebook;
using CalvoTra.DuelingBlades.Friends;
using CalvoTra.DuelingBlades.Missions;
using CalvoTra.DuelingBlades.Missions.Rewards;
using CalvoTra.DuelingBlades.Player;
using CalvoTra.DuelingBlades.Popup_Window.Options;
using CalvoTra.DuelingBlades.Popup_Window.Options.Buttons;
using CalvoTra.DuelingBlades.Purchase;
using CalvoTra.Duelingblades.Friends;
using CalvoTra.UnityCommons.Util.Loading;
using UnityEngine;

namespace CalvoTra.DuelingBlades.Popup_Window
{
    /// <summary>
    /// Shown through the PopupService type; every display method ends in one Enable_Popup call, so
    /// closing and queue clearing are left to the GUI.
    /// </summary>
    public class PopupServiceImpl : PopupService
    {
        /// <summary>
        /// One ClosePopupOption instance is put into the arrays of every popup that offers a plain
        /// close, across all instances of this class.
        /// </summary>
        private static readonly ClosePopupOption CLOSE_POPUP_BUTTON = new ClosePopupOption();

        /// <summary>
        /// GameConfig integer keys for the AP pack prices, read by populateAPPricesFromConfig.
        /// </summary>
        private const string AP_10_PARAM = "AP_10_COST";
        private const string AP_55_PARAM = "AP_55_COST";
        private const string AP_120_PARAM = "AP_120_COST";
        private const string AP_260_PARAM = "AP_260_COST";
        /// <summary>
        /// GameConfig integer keys for the gold pack prices, read by populateGoldPricesFromConfig.
        /// </summary>
        private const string GOLD_4000_PARAM = "GOLD_4000_COST";
        private const string GOLD_8400_PARAM = "GOLD_8400_COST";
        private const string GOLD_23000_PARAM = "GOLD_23000_COST";
        private const string GOLD_48000_PARAM = "GOLD_48000_COST";

        /// <summary>
        /// Price cache: each field stays 0 until its populate method runs, and in this code each is
        /// written right before the buy option that reads it is built.
        /// </summary>
        private int ap10Price;
        private int ap55Price;
        private int ap120Price;
        private int ap260Price;
        private int gold4000Price;
        private int gold8400Price;
        private int gold23000Price;
        private int gold48000Price;

        /// <summary>
        /// Source of the active player for the level-up, AP and diamond popups; Init needs it set
        /// before its event can be hooked.
        /// </summary>
        public CharactersDataContainer charactersDataContainer;
        public PopupWindow popupWindowGUI;
        public ILoadLevelUtil loadLevelUtil;
        public DuelingBladesCharacterGeneratorFactory duelingBladesCharacterGeneratorFactory;
        public PlayerFactory playerFactory;
        public NpcData npcData;
        public SkillData skillData;
        public ImageDownloader imageDownloader;
        public PlatformService platformService;
        public ItemTemplateData itemTemplateData;
		public CalvoTra.UnityCommons.Analytics.AnalyticsService analyticsService;
		public MobilePurchaseService purchaseService;

        /// <summary>
        /// Each call adds one more subscription to OnPlayerLeveledUp, and each subscription shows
        /// its own level-up popup.
        /// </summary>
        public void Init()
        {
            charactersDataContainer.OnPlayerLeveledUp += ShowLevelUpPopup;
        }

        /// <summary>
        /// Hides whatever popup the GUI shows now; used by callers to take down popups that carry
        /// no button, such as the blocking and loading ones.
        /// </summary>
        public void CloseDisplayedPopup()
        {
            popupWindowGUI.Disable_Popup();
        }

        public void ClearPopupQueue()
        {
            popupWindowGUI.ClearPopupQueue();
        }

        /// <summary>
        /// Runs from the level-up event and reads the active player at that moment, so it shows the
        /// level the player has just reached.
        /// </summary>
        private void ShowLevelUpPopup()
        {
            var player = charactersDataContainer.ActivePlayer;
            var level = player.PlayerCommonData.Level;
            var playerClass = player.PlayerCommonData.PlayerClassTemplate.PlayerClass;

            // The new level, as text, rides along as AdditionalInfo for the wall post; reaching
            // level 7 sends "7".
            var wallPostOption = new WallPostOption(ButtonOptionType.LEVEL_UP_SHARE_EXP, platformService,
                FbWallPostType.FB_WP_LEVELED_UP) {AdditionalInfo = level.ToString()};

            // The class-points line always says "+5" whatever the level; the two unlock lines
            // become empty strings when the level unlocks no skill slot and no skill for this
            // class.
            popupWindowGUI.Enable_Popup(Popup.LEVEL_UP, new PopupOption[]
            {
                new TextOption(TextOptionType.LEVEL, charactersDataContainer.ActivePlayer.PlayerCommonData.Level.ToString()),
                new TextOption(TextOptionType.CLASS_POINTS, "+5"),
                new TextOption(TextOptionType.SKILL_SLOT_UNLOCK,
                    PlayerLevelUtil.IsSkillUnlockLevel(level) ? "Unlocked skill slot!" : string.Empty),
                new TextOption(TextOptionType.SKILL_UNLOCK,
                    skillData.HasUnlockedSkill(playerClass, level) ? "Unlocked new skill!" : string.Empty), wallPostOption,
                CLOSE_POPUP_BUTTON
            });
        }

		/// <summary>
		/// Only a message is passed and no button, so the popup itself offers no way to close;
		/// CloseDisplayedPopup is the shown way to take it down.
		/// </summary>
		public void DisplayBlockingMessage (string message)
		{
			popupWindowGUI.Enable_Popup (Popup.MSG_BLOCKING, new PopupOption[] {
				new TextOption (TextOptionType.MESSAGE, message)
			});
		}

        /// <summary>
        /// Plain error popup whose only button is the shared close option.
        /// </summary>
        public void DisplayError(string errorMsg)
        {
            popupWindowGUI.Enable_Popup(Popup.ERROR, new PopupOption[]
            {
                new TextOption(TextOptionType.MESSAGE, errorMsg),
                CLOSE_POPUP_BUTTON
            });
        }

        /// <summary>
        /// The caller's button takes the place of the close option, so what happens on confirm, and
        /// whether the popup closes, is up to that option.
        /// </summary>
        public void DisplayError(string errorMsg, ButtonOption onErrorConfirm)
        {
            popupWindowGUI.Enable_Popup(Popup.ERROR, new PopupOption[]
            {
                new TextOption(TextOptionType.MESSAGE, errorMsg),
                onErrorConfirm
            });
        }

        /// <summary>
        /// A null denyOption falls back to the shared close option, so a two-argument call gets a
        /// "deny just closes" popup.
        /// </summary>
        public void DisplayConfirmation(string confirmMsg, ButtonOption confirmOption, ButtonOption denyOption = null)
        {
            if (denyOption == null)
            {
                denyOption = CLOSE_POPUP_BUTTON;
            }

            popupWindowGUI.Enable_Popup(Popup.CONFIRM, new PopupOption[]
            {
                new TextOption(TextOptionType.MESSAGE, confirmMsg),
                confirmOption,
                denyOption
            });
        }

        public void DisplayInformation(string message)
        {
            popupWindowGUI.Enable_Popup(Popup.INFORM, new PopupOption[]
            {
                new TextOption(TextOptionType.MESSAGE, message),
                CLOSE_POPUP_BUTTON
            });
        }

        /// <summary>
        /// Yes starts the tutorial and gets everything needed to build a player and NPC and load a
        /// level; no only needs the level loader to move on.
        /// </summary>
        public void RequestDesireToDoTutorial()
        {
            popupWindowGUI.Enable_Popup(Popup.CONFIRM, new PopupOption[]
            {
                new TextOption(TextOptionType.MESSAGE, "Would you like to go through the tutorial?"),
                new StartTutorialButtonHandler(loadLevelUtil, duelingBladesCharacterGeneratorFactory, playerFactory,
                    npcData, charactersDataContainer),
                new SkipTutorialButtonHandler(loadLevelUtil)
            });
        }

        /// <summary>
        /// The caller chooses the Popup kind, so one method serves every tutorial dialog layout;
        /// the next button is the only button.
        /// </summary>
        public void DisplayTutorialDialog(Popup popup, string dialog, CombatTutorialNextOption nextButtonOption)
        {
            popupWindowGUI.Enable_Popup(popup, new PopupOption[]
            {
                new TextOption(TextOptionType.MESSAGE, dialog),
                nextButtonOption
            });
        }

        /// <summary>
        /// Same message plus one button layout as the tutorial dialog, fixed to the challenger
        /// dialog kind.
        /// </summary>
        public void DisplayChallengerDialog(string dialog, ButtonOption nextButtonOption)
        {
            popupWindowGUI.Enable_Popup(Popup.CHALLENGER_DIALOG, new PopupOption[]
            {
                new TextOption(TextOptionType.MESSAGE, dialog),
                nextButtonOption
            });
        }

        /// <summary>
        /// amount is shown with plain ToString, so 1500 reads "1500" with no grouping or currency
        /// mark.
        /// </summary>
        public void ConfirmBlacksmithPurchase(string itemName, string description, int amount, ButtonOption confirmBuyOption)
        {
            popupWindowGUI.Enable_Popup(Popup.BLACKSMITH_BUY_CONFIRM, new PopupOption[]
            {
                new TextOption(TextOptionType.NAME, itemName),
                new TextOption(TextOptionType.PRICE, amount.ToString()),
                new TextOption(TextOptionType.MESSAGE, description),
                confirmBuyOption,
                CLOSE_POPUP_BUTTON
            });
        }

        /// <summary>
        /// Differs from ConfirmShopPurchaseDiamond only in the Popup kind, which decides how the
        /// GUI presents the price.
        /// </summary>
        public void ConfirmShopPurchaseGold(string itemName, string description, int amount, ButtonOption confirmBuyOption)
        {
            popupWindowGUI.Enable_Popup(Popup.SHOP_BUY_CONFIRM, new PopupOption[]
            {
                new TextOption(TextOptionType.NAME, itemName),
                new TextOption(TextOptionType.PRICE, amount.ToString()),
                new TextOption(TextOptionType.MESSAGE, description),
                confirmBuyOption,
                CLOSE_POPUP_BUTTON,
            });
        }

        /// <summary>
        /// Same options as the gold confirmation; only the Popup kind marks the price as diamonds.
        /// </summary>
        public void ConfirmShopPurchaseDiamond(string itemName, string description, int amount, ButtonOption confirmBuyOption)
        {
            popupWindowGUI.Enable_Popup(Popup.SHOP_BUY_CONFIRM_DIAMOND, new PopupOption[]
            {
                new TextOption(TextOptionType.NAME, itemName),
                new TextOption(TextOptionType.PRICE, amount.ToString()),
                new TextOption(TextOptionType.MESSAGE, description),
                confirmBuyOption,
                CLOSE_POPUP_BUTTON,
            });
        }

        /// <summary>
        /// Like the blocking message, it carries no button and stays until other code closes it.
        /// </summary>
        public void DisplayLoading(string loadingMsg)
        {
            popupWindowGUI.Enable_Popup(Popup.LOADING, new PopupOption[]
            {
                new TextOption(TextOptionType.MESSAGE, loadingMsg)
            });
        }

        /// <summary>
        /// First throws InvalidOperationException when Rewards holds no GoldReward or no XpReward,
        /// so every template shown here needs both; with several, the first of each type is used.
        /// </summary>
        public void DisplayNewMission(MissionTemplate missionTemplate)
        {
            popupWindowGUI.Enable_Popup(Popup.NEW_MISSION, new PopupOption[]
            {
                new TextOption(TextOptionType.NAME, missionTemplate.Name),
                new TextOption(TextOptionType.MESSAGE, missionTemplate.Description),
                new TextOption(TextOptionType.PRICE, missionTemplate.Rewards.First(r => r is GoldReward).Amount.ToString()),
                new TextOption(TextOptionType.XP, missionTemplate.Rewards.First(r => r is XpReward).Amount.ToString()),
                CLOSE_POPUP_BUTTON
            });
        }

        /// <summary>
        /// The share button reuses the level-up share button type but posts the mission-completed
        /// wall post, with the mission name as its extra info.
        /// </summary>
        public void DisplayCompletedMission(MissionTemplate missionTemplate)
        {
            var wallPostOption = new WallPostOption(ButtonOptionType.LEVEL_UP_SHARE_EXP, platformService,
                FbWallPostType.FB_WP_MISSION_COMPLETED) {AdditionalInfo = missionTemplate.Name};

            // The buttons come first in this array; the same reward lookups apply, so a template
            // missing a gold or XP reward throws here too.
            popupWindowGUI.Enable_Popup(Popup.COMPLETED_MISSION, new PopupOption[]
            {
                wallPostOption,
                CLOSE_POPUP_BUTTON,
                new TextOption(TextOptionType.NAME, missionTemplate.Name),
                new TextOption(TextOptionType.PRICE, missionTemplate.Rewards.First(r => r is GoldReward).Amount.ToString()),
                new TextOption(TextOptionType.XP, missionTemplate.Rewards.First(r => r is XpReward).Amount.ToString())
            });
        }

        /// <summary>
        /// Same reward lookups and the same throw on a missing gold or XP reward as
        /// DisplayNewMission.
        /// </summary>
        public void DisplayMissionDescription(MissionTemplate missionTemplate)
        {
            popupWindowGUI.Enable_Popup(Popup.MISSION_DESCRIPTION, new PopupOption[]
            {
                new TextOption(TextOptionType.NAME, missionTemplate.Name),
                new TextOption(TextOptionType.PRICE, missionTemplate.Rewards.First(r => r is GoldReward).Amount.ToString()),
                new TextOption(TextOptionType.XP, missionTemplate.Rewards.First(r => r is XpReward).Amount.ToString()),
                new TextOption(TextOptionType.MESSAGE, missionTemplate.Description),
                CLOSE_POPUP_BUTTON
            });
        }

        /// <summary>
        /// An empty wrapper is created and the same variable is passed first to the image
        /// downloader for the ally's picture and then to the ImageOption.
        /// </summary>
        public void DisplayYouRequestedDuel(FbAlly fbAlly, string playerName, float time, ButtonOption cancelButtonOption)
        {
            var playerPicture = new Texture2DWrapper();
            imageDownloader.DownloadImage(fbAlly, playerPicture);

            popupWindowGUI.Enable_Popup(Popup.YOU_REQUESTED_DUEL, new PopupOption[]
            {
                cancelButtonOption,
                new TextOption(TextOptionType.NAME, playerName),
                new ImageOption(ImageOptionType.PLAYER_PICTURE, playerPicture)
            });
        }

        /// <summary>
        /// Same picture handling as DisplayYouRequestedDuel, with an accept button added next to
        /// cancel.
        /// </summary>
        public void DisplayYouveBeenChallengedForDuel(FbAlly fbAlly, string playerName, float time, ButtonOption cancelButtonOption, ButtonOption acceptButtonOption)
        {
            var playerPicture = new Texture2DWrapper();
            imageDownloader.DownloadImage(fbAlly, playerPicture);

            popupWindowGUI.Enable_Popup(Popup.YOU_HAVE_BEEN_CHALLENGED, new PopupOption[]
            {
                cancelButtonOption,
                acceptButtonOption,
                new TextOption(TextOptionType.NAME, playerName),
                new ImageOption(ImageOptionType.PLAYER_PICTURE, playerPicture)
            });
        }

        /// <summary>
        /// Prices are reread on every call, so a changed config shows up at the next display; when
        /// FACEBOOK_ITEMS_ENABLED is false nothing is shown and no error is raised.
        /// </summary>
        public void DisplayNeedAp()
        {
            populateAPPricesFromConfig();
            if (GameConfig.GetBoolParam("FACEBOOK_ITEMS_ENABLED"))
            {
                // The MESSAGE text is the player's current AP as a bare number, such as "3", not a
                // sentence.
                popupWindowGUI.Enable_Popup(Popup.NEED_AP, new PopupOption[]
                {
                    new BuyApOption(ButtonOptionType.PURCHASE_10_AP, ap10Price, platformService),
                    new BuyApOption(ButtonOptionType.PURCHASE_55_AP, ap55Price, platformService),
                    new BuyApOption(ButtonOptionType.PURCHASE_120_AP, ap120Price, platformService),
                    new BuyApOption(ButtonOptionType.PURCHASE_260_AP, ap260Price, platformService),
                    new TextOption(TextOptionType.MESSAGE, charactersDataContainer.ActivePlayer.PlayerCommonData.Ap.ToString()),
                    CLOSE_POPUP_BUTTON
                });
            }
        }

        /// <summary>
        /// Same pattern as DisplayNeedAp: reload prices, then show the popup only when
        /// FACEBOOK_ITEMS_ENABLED is true.
        /// </summary>
        public void DisplayBuyGold()
        {
            populateGoldPricesFromConfig();
            if (GameConfig.GetBoolParam("FACEBOOK_ITEMS_ENABLED"))
            {
                popupWindowGUI.Enable_Popup(Popup.BUY_GOLD, new PopupOption[]
                {
                    new BuyGoldOption(ButtonOptionType.PURCHASE_4000_GOLD, gold4000Price, platformService),
                    new BuyGoldOption(ButtonOptionType.PURCHASE_8400_GOLD, gold8400Price, platformService),
                    new BuyGoldOption(ButtonOptionType.PURCHASE_23000_GOLD, gold23000Price, platformService),
                    new BuyGoldOption(ButtonOptionType.PURCHASE_48000_GOLD, gold48000Price, platformService),
                    CLOSE_POPUP_BUTTON
                });
            }
        }

        /// <summary>
        /// Overwrites all four gold price fields from config; the buy options read them right
        /// after.
        /// </summary>
        private void populateGoldPricesFromConfig()
        {
            gold4000Price = GameConfig.GetIntParam(GOLD_4000_PARAM);
            gold8400Price = GameConfig.GetIntParam(GOLD_8400_PARAM);
            gold23000Price = GameConfig.GetIntParam(GOLD_23000_PARAM);
            gold48000Price = GameConfig.GetIntParam(GOLD_48000_PARAM);
        }

        /// <summary>
        /// Overwrites all four AP price fields from config before the AP buy options are built.
        /// </summary>
        private void populateAPPricesFromConfig()
        {
            ap10Price = GameConfig.GetIntParam(AP_10_PARAM);
            ap55Price = GameConfig.GetIntParam(AP_55_PARAM);
            ap120Price = GameConfig.GetIntParam(AP_120_PARAM);
            ap260Price = GameConfig.GetIntParam(AP_260_PARAM);
        }

        /// <summary>
        /// Needs both the config flag and a player build (not the Unity editor); the analytics
        /// stage joins the view-shop state, an underscore and originName, so callers can pass where
        /// the shop was opened from.
        /// </summary>
        public void DisplayBuyDiamond(string originName)
        {
            if (GameConfig.GetBoolParam("FACEBOOK_ITEMS_ENABLED") && !Application.isEditor)
            {
                analyticsService.LogPurchaseStageInfo(MobileStoreTransactionState.VIEW_DIAMOND_SHOP + "_" + originName);
                // Six buy buttons and six price texts line up by position: PRICE_OPTION_1 holds
                // the store price of the 20-diamond product, up to PRICE_OPTION_6 for 1600.
                popupWindowGUI.Enable_Popup(Popup.BUY_DIAMOND, new PopupOption[]
                {
                    new EarnDiamondOption(ButtonOptionType.EARN_DIAMONDS),
                    new BuyDiamondOption(ButtonOptionType.PURCHASE_20_DIAMOND),
                    new BuyDiamondOption(ButtonOptionType.PURCHASE_55_DIAMOND),
                    new BuyDiamondOption(ButtonOptionType.PURCHASE_120_DIAMOND),
                    new BuyDiamondOption(ButtonOptionType.PURCHASE_260_DIAMOND),
                    new BuyDiamondOption(ButtonOptionType.PURCHASE_700_DIAMOND),
                    new BuyDiamondOption(ButtonOptionType.PURCHASE_1600_DIAMOND),

					new TextOption (TextOptionType.PRICE_OPTION_1, purchaseService.GetProductPrice(MobileProductIdUtil.AndroidDiamonds20PurchaseIdStr)),
					new TextOption (TextOptionType.PRICE_OPTION_2, purchaseService.GetProductPrice(MobileProductIdUtil.AndroidDiamonds55PurchaseIdStr)),
					new TextOption (TextOptionType.PRICE_OPTION_3, purchaseService.GetProductPrice(MobileProductIdUtil.AndroidDiamonds120PurchaseIdStr)),
					new TextOption (TextOptionType.PRICE_OPTION_4, purchaseService.GetProductPrice(MobileProductIdUtil.AndroidDiamonds260PurchaseIdStr)),
					new TextOption (TextOptionType.PRICE_OPTION_5, purchaseService.GetProductPrice(MobileProductIdUtil.AndroidDiamonds700PurchaseIdStr)),
					new TextOption (TextOptionType.PRICE_OPTION_6, purchaseService.GetProductPrice(MobileProductIdUtil.AndroidDiamonds1600PurchaseIdStr)),

                    new TextOption(TextOptionType.DIAMOND_DISPLAY_AMOUNT, charactersDataContainer.ActivePlayer.PlayerCommonData.Diamonds.ToString()),
                    CLOSE_POPUP_BUTTON
                });
            }
            else
            {
                // When either check fails, the shop is replaced by an error popup with the shared
                // close button.
                DisplayError("Purchase Diamonds Disabled In Edtor or FACEBOOK_ITEMS_ENABLED == false");
            }
        }

        /// <summary>
        /// The cancel option is the only content, so leaving this popup depends on that button or
        /// on other code closing it.
        /// </summary>
        public void DisplaySearchingForOpponent(CancelQuickBattleButtonOption buttonOption)
        {
            popupWindowGUI.Enable_Popup(Popup.SEARCHING_BATTLE_OPPONENT, new PopupOption[]
            {
                buttonOption
            });
        }

        /// <summary>
        /// Fixed message shown through the information popup, closed with the shared close button.
        /// </summary>
        public void DisplayCantBattleDuringServerRestart()
        {
            DisplayInformation("Can't start battle while server is restarting. Please join after restart.");
        }

        /// <summary>
        /// Passes through the GUI's own answer, so it reflects whatever the GUI counts as
        /// displayed.
        /// </summary>
        public bool IsDisplayingPopup()
        {
            return popupWindowGUI.IsDisplayingPopup();
        }
    }
}
