/*
 * Names the text fields a popup can fill, including six numbered price slots and a diamond amount
 * display.
 */
namespace CalvoTra.DuelingBlades.Popup_Window.Options
{
	public enum TextOptionType
	{
		LEVEL,
		CLASS_POINTS,
		END,
		MESSAGE,
		NAME,
		PRICE,
		XP,
		SKILL_SLOT_UNLOCK,
		SKILL_UNLOCK,
		BUY_OPTION_NAME,
		PRICE_OPTION_1,
		PRICE_OPTION_2,
		PRICE_OPTION_3,
		PRICE_OPTION_4,
		PRICE_OPTION_5,
		PRICE_OPTION_6,
		DIAMOND_DISPLAY_AMOUNT
	}

}
