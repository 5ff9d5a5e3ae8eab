/*
 * Names the buttons a popup window can show: closing and dialog steps, level-up choices, duel
 * replies, earning diamonds, and fixed-size AP, gold and diamond purchase packs.
 */
namespace CalvoTra.DuelingBlades.Popup_Window.Options
{
	public enum ButtonOptionType
	{
		LEVEL_UP_SHARE_EXP,
		LEVEL_UP_CLASS_TREE,
		CLOSE_POPUP, 
		OK,
		NEXT_DIALOG,
		WALL_POST,
		ACCEPT_DUEL,
		CANCEL_DUEL,
		PURCHASE_10_AP,
		PURCHASE_55_AP,
		PURCHASE_120_AP,
		PURCHASE_260_AP,
		PURCHASE_4000_GOLD,
		PURCHASE_8400_GOLD,
		PURCHASE_23000_GOLD,
		PURCHASE_48000_GOLD,
		PURCHASE_20_DIAMOND,
		PURCHASE_55_DIAMOND,
		PURCHASE_120_DIAMOND,
		PURCHASE_260_DIAMOND,
		PURCHASE_700_DIAMOND,
		PURCHASE_1600_DIAMOND,
		EARN_DIAMONDS,
	}

}
