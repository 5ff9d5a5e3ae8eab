/*
 * Currency choice for an inn purchase: diamonds or gold.
 */
namespace CalvoTra.DuelingBlades.Inn
{
	public enum PurchaseType
	{
		DIAMONDS, GOLD
	}
}
