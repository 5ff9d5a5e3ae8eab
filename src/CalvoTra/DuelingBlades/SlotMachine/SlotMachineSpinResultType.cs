/*
 * Result of a spin request: success, not allowed, or too few diamonds for an uber spin or a
 * respin.
 */
namespace CalvoTra.DuelingBlades.SlotMachine
{
	public enum SlotMachineSpinResultType
	{
		SUCCESS,
		NOT_ALLOWED_TO_SPIN,
		NOT_ENOUGH_DIAMONDS_FOR_UBER_SPIN,
		NOT_ENOUGH_DIAMONDS_FOR_RESPIN
	}
}
