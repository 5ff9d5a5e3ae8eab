/*
 * Draws the main-menu top bar with Unity's immediate-mode GUI on every OnGUI pass. It shows a
 * background, the player's name, level, class, AP, gold and battle points, and an experience bar
 * whose star texture reflects any active XP bonus. Two add buttons open purchase popups. Start
 * picks up the active player and AP limits from GameConfig. While there is no player, every getter
 * falls back to the inspector-set DefaultText values. Controls are disabled while a popup is
 * showing, and the hovered control's tooltip is drawn after everything else.
 */
using UnityEngine;
using System;

using CalvoTra.UnityCommons.Util;
using CalvoTra.DuelingBlades.Popup_Window;

using CalvoTra.DuelingBlades.Player;
using CalvoTra.DuelingBlades.Player.Items;
using CalvoTra.DuelingBlades.Config;
using CalvoTra.DuelingBlades.Items;
using CalvoTra.DuelingBlades.Injection;

using CalvoTra.DuelingBlades.GUIUtility.Tooltip;

/// <summary>
/// ExecuteInEditMode makes Start and OnGUI run in the editor too, where the injected services and
/// player may be absent and the default texts show instead.
/// </summary>
[ExecuteInEditMode]
public class MenuTopGUI : MonoBehaviour
{	
	/// <summary>
	/// Screen rectangles for each label, plus the fixed tooltip texts shown over gold and battle
	/// points.
	/// </summary>
	[System.Serializable]
	public class MenuTopTextInfo {
		public Rect ExpText;
		public Rect LevelText;
		public Rect BpText;

		public string BattlePointsInfoText;

		public Rect NameText;
		public Rect ApText;
		public string ApInfoText;
		public Rect GoldText;
		public string GoldInfoText;
		public Rect FbText;
		public Rect ClassNameText;
	}

	/// <summary>
	/// Placeholder values shown whenever no active player is set. ExpPerc is cast to byte and used
	/// as a percentage of the bar width.
	/// </summary>
	[System.Serializable]
	public class DefaultTextInfo {
		public string Name = "MyLongName";
		public string Bp = "696969";
		public string Exp = "36%";
		public string Ap = "97";
		public string Gold = "1343";
		public string FbCredits = "100";
		public string Level = "35";
		public string ClassName = "Novice";
		
		public int ExpPerc = 39;
	}

	/// <summary>
	/// StarImage is shown with no XP bonus, StarImage2x for a multiplier of 2, and StarImage3x for
	/// any other multiplier.
	/// </summary>
	[System.Serializable]
	public class StarInfo {
		public Rect StarImageInfo;
		public Texture2D StarImage;
		public Texture2D StarImage2x;
		public Texture2D StarImage3x;
	}

	[System.Serializable]
	public class ExpBarInfo {
		public Rect BarInfo;
		public Texture2D ExpBarImage;
	}

	[System.Serializable]
	public class AddButtonInfo {
		public Rect ApAddButtonInfo;
		public Rect GoldAddButtonInfo;
		
		public string ButtonStyleName;
	}

	private GamePlayer player;
	
	/// <summary>
	/// These style names are looked up in the current GUI.skin, so they must exist in
	/// TopBarGUISkin, which OnGUI sets before drawing.
	/// </summary>
	private readonly string GUI_STYLE_ALIGN_RIGHT = "TextField_AlignRight";
	private readonly string GUI_STYLE_NAME = "TextField_Name";
	private readonly string GUI_STYLE_CLASS_NAME = "TextField_ClassName";
	private readonly string GUI_STYLE_LEVEL = "TextField_Level";
	private readonly string GUI_STYLE_EXP = "TextField_Exp";
	
	public Texture2D TopBarBGImage;
	public MenuTopTextInfo MenuText;
	public DefaultTextInfo DefaultText;
	public StarInfo StarImageInfo;	
	
	public GUISkin TopBarGUISkin;
	
	private int maxAp;
	
	public ExpBarInfo ExpBarImageInfo;
	
	/// <summary>
	/// The injected references are read once when the component is created and may be null; Start
	/// and OnGUI check for that before use.
	/// </summary>
	private CharactersDataContainer charactersDataContainer = DuelingBladesInjector.CharactersDataContainer;
	
	public AddButtonInfo AddButtonImageInfo;
	
	private TooltipHandler tooltipHandler = DuelingBladesInjector.TooltipHandler;
	
	private PopupService popupService = DuelingBladesInjector.PopupService;
	
	private ItemEffectsService itemEffectsService = DuelingBladesInjector.ItemEffectsService;
	
	private int msUntilRefillAp;

	/// <summary>
	/// The player stays null when the data container is missing, so every getter keeps using
	/// DefaultText. The two AP settings come from GameConfig by key.
	/// </summary>
	void Start() {
		if (charactersDataContainer != null) {
			player = charactersDataContainer.ActivePlayer;
		}
			
		maxAp = GameConfig.GetIntParam("MAX_AP");
		msUntilRefillAp = GameConfig.GetIntParam("MS_UNTIL_REFILL_AP");		
	}
	
	/// <summary>
	/// The skin and depth are set first so every control drawn afterwards uses them. GUI.tooltip
	/// holds the tooltip of the control hovered during this pass, so drawing it last puts it above
	/// the bar.
	/// </summary>
	void OnGUI() {
		GUI.skin = TopBarGUISkin;
		GUI.depth = GuiUtil.GUI_LAYER_2;
		
		if (popupService != null) {
			// While a popup is open, every control below is drawn disabled and ignores clicks.
			GUI.enabled = !popupService.IsDisplayingPopup();
		}
		
		drawCharacterInfoDisplay();
		drawExpDisplay();
		drawAddButtonDisplay();
		
		if (tooltipHandler != null) {
			tooltipHandler.DrawTooltip(GUI.tooltip);
		}		
	}
	
	private void drawAddButtonDisplay() {
		// The button has no text; its look comes entirely from the style named in ButtonStyleName.
		// GUI.Button returns true only on the pass in which it is clicked.
		if (GUI.Button(AddButtonImageInfo.ApAddButtonInfo, string.Empty, AddButtonImageInfo.ButtonStyleName)) {
			popupService.DisplayNeedAp();
		}
		
		if (GUI.Button(AddButtonImageInfo.GoldAddButtonInfo, string.Empty, AddButtonImageInfo.ButtonStyleName)) {
			popupService.DisplayBuyGold();
		}		
	}
	
	private void drawCharacterInfoDisplay() {
		// The background spans the full screen width at the texture's own height, anchored to the
		// top-left corner.
		GUI.DrawTexture(new Rect(0, 0, Screen.width, TopBarBGImage.height), TopBarBGImage);
		
		GUI.Label(MenuText.NameText, getName(), GUI_STYLE_NAME);
		GUI.Label(MenuText.LevelText, getLevel(), GUI_STYLE_LEVEL);		
		GUI.Label(MenuText.ClassNameText, getClass(), GUI_STYLE_CLASS_NAME);
		// The AP tooltip carries the time left until the next AP refill, from getApTimeTooltipStr.
		GUI.Label(MenuText.ApText, new GUIContent(getAP(), TooltipFactory.CreateApInfoTooltip(getApTimeTooltipStr())), GUI_STYLE_ALIGN_RIGHT);
		GUI.Label(MenuText.GoldText, new GUIContent(getGold(), TooltipFactory.CreateGenericTooltip(MenuText.GoldInfoText)), GUI_STYLE_ALIGN_RIGHT);
		GUI.Label(MenuText.BpText, new GUIContent(getBP(), TooltipFactory.CreateGenericTooltip(MenuText.BattlePointsInfoText)), GUI_STYLE_ALIGN_RIGHT);
	}
	
	private void drawExpDisplay() {
		// The bar is clipped by percentage. For example, 39 percent of a 200-pixel BarInfo gives a
		// 78-pixel-wide texture at the same position and height.
		GUI.DrawTexture(new Rect(ExpBarImageInfo.BarInfo.x, ExpBarImageInfo.BarInfo.y, getExpPerc() * ExpBarImageInfo.BarInfo.width / 100f, ExpBarImageInfo.BarInfo.height), ExpBarImageInfo.ExpBarImage);
		
		// NULL_EFFECT stands for "no XP bonus", both when the service is missing and when no bonus
		// is active.
		ItemEffect itemEffect = itemEffectsService == null ? ItemEffect.NULL_EFFECT : itemEffectsService.GetItemEffect(ItemType.XP_BONUS);
		
		Texture2D starTexture = StarImageInfo.StarImage;	
		if (itemEffect != ItemEffect.NULL_EFFECT) {
			XpBonusItemTemplate xpBonusItemTemplate = (XpBonusItemTemplate)itemEffect.ItemTemplate;
			// Only a multiplier of exactly 2 picks the 2x star; every other value picks the 3x
			// star.
			starTexture = xpBonusItemTemplate.Multiplier == 2 ? StarImageInfo.StarImage2x : StarImageInfo.StarImage3x;
		}
		
		GUI.DrawTexture(StarImageInfo.StarImageInfo, starTexture);
		
		GUI.Label(MenuText.ExpText, new GUIContent(getExpPerc() + "%", getExpTooltipStr(itemEffect)), GUI_STYLE_EXP);	
	}
	
	/// <summary>
	/// Returns empty without a player; otherwise the tooltip is built from the player's Exp data.
	/// </summary>
	private string getExpTooltipStr(ItemEffect itemEffect) {
		return player == null ? string.Empty : TooltipFactory.CreateExpInfoTooltip(player.PlayerCommonData.Exp);
	}
	
	/// <summary>
	/// Builds a three-field, colon-separated string from the time left until the effect's EndTime
	/// in UTC.
	/// </summary>
	private string getXpBonusTimeTooltipStr(ItemEffect itemEffect) {
		TimeSpan timeSpan = itemEffect.EndTime - DateTime.UtcNow;			
		double totalSeconds = timeSpan.TotalSeconds;
								
		int days = (int) Math.Floor((totalSeconds / 720));
		int hours = ((int) Math.Floor((totalSeconds / 60)));
		int seconds = ((int) totalSeconds) % 60;					
		
		// Once EndTime has passed the remainder turns negative; only the seconds field is clamped
		// here.
		if (seconds < 0) {
			seconds = 0;
		}
		
		// Values below 10 get a leading zero, so 7 becomes "07" and 42 stays "42".
		string secondsDisplay = seconds > 9 ? seconds.ToString() : "0" + seconds;
		string hoursDisplay = hours > 9 ? hours.ToString() : "0" + hours;
		string daysDisplay = days > 9 ? days.ToString() : "0" + days;			
		
		return daysDisplay + ":" + hoursDisplay + ":" + secondsDisplay;
	}	
	
	/// <summary>
	/// Computes the time until the next AP refill, only while AP is below maxAp. Elapsed time is
	/// server time minus the last replenish time. For example, a 300000 ms refill period with
	/// 120000 ms elapsed leaves 180000 ms, which becomes 180 seconds formatted in minutes. At full
	/// AP, or with no player, the result is "0".
	/// </summary>
	private string getApTimeTooltipStr() {
		string result;
		
		if (player != null && player.PlayerCommonData.Ap < maxAp) {
			long diffMs = DateUtil.ServerTime.GetServerTime() - player.PlayerCommonData.LastApReplenishTimeMs;
			int seconds = (int)(msUntilRefillAp - diffMs) / 1000;
			result = StringUtil.FormatTime(seconds, TimeFormat.MINUTES);
		} else {
			result = "0";
		}
		return result;
	}
	
	/// <summary>
	/// Each getter below returns the DefaultText value when there is no player, and otherwise the
	/// live value from PlayerCommonData, turned into a string by concatenation.
	/// </summary>
	private string getName() { 
		return player == null ? DefaultText.Name : player.PlayerCommonData.Name;
	}
	
	private string getLevel() {
		return player == null ? DefaultText.Level : "" + player.PlayerCommonData.Level;
	}
	
	private string getAP() {
		return player == null ? DefaultText.Ap : "" + player.PlayerCommonData.Ap;
	}
	
	private string getGold() {
		return player == null ? DefaultText.Gold : "" + player.PlayerCommonData.Gold;
	}
	
	private string getBP() {
		return player == null ? DefaultText.Bp : "" + player.PlayerCommonData.Bp;
	}
	
	
	/// <summary>
	/// The cast to byte keeps the 0 to 255 range used by the bar arithmetic.
	/// </summary>
	private byte getExpPerc() {
		return (byte) (player == null ? DefaultText.ExpPerc : player.PlayerCommonData.Exp.Percent);
	}
	
	/// <summary>
	/// The class name shown is the display name from PlayerClassUtil, not the enum member name.
	/// </summary>
	private string getClass() {
		return player == null ? DefaultText.ClassName : PlayerClassUtil.GetDisplayedName(player.PlayerCommonData.PlayerClassTemplate.PlayerClass);	
	}
	
}
