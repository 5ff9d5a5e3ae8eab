/*
 * Per-character setting keys, mostly tutorial flags; their values are set explicitly from 0 to 12,
 * so reordering the members leaves each key's number unchanged.
 */
namespace CalvoTra.DuelingBlades.Player.Settings
{
	public enum Setting
	{
        MAINMENU_TUTORIAL = 0, SELECT_CLASS_TUTORIAL = 1, SECOND_CLASS_EQUIP_TUTORIAL = 2, QUEST_TUTORIAL = 3, CLASS_TREE_TUTORIAL = 4,
		BUY_SKILL_TUTORIAL = 5, BUY_WEAPON_TUTORIAL = 6, CHARACTER_TUTORIAL = 7, ITEM_SHOP_TUTORIAL = 8, PVP_TUTORIAL = 9, ALLIES_TUTORIAL = 10, ENEMIES_TUTORIAL = 11,
        CHANGE_CLASS_TUTORIAL = 12
	}
}
