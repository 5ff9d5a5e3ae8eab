/*
 * Names the main-menu clicks a tutorial can react to, from closing headquarters to fighting the
 * AI.
 */
namespace CalvoTra.DuelingBlades.Tutorial.MainMenu
{
	public enum MenuClickAction
	{
		CLOSE_HEADQUARTERS,
		BLACKSMITH_BUY_ITEM,
		EXIT_INN,
		TRAINERHALL_CLASS_TREE,
		EXIT_CLASS_TREE,
		TRAINERHALL_BUY_SKILLS,
		INVENTORY_BAG,
		SKILL_FILTER,
		ENEMY_TAB,
		LEFT_CHALLENGER_SLOT,
		FIGHT_AI
	}
}
