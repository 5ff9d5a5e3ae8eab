/*
 * The four player stat kinds: strength, health, defense and agility.
 */
namespace CalvoTra.DuelingBlades.ClassTree {
	public enum PlayerStatType
	{
		STRENGTH, HEALTH, DEFENSE, AGILITY
	} 
}
