/*
 * Names skill effect kinds as single bits (1, 2, 4, 8), so several can be OR-ed into one value.
 */
namespace CalvoTra.DuelingBlades.Skills.Effects
{
	public enum EffectType
	{
		DAMAGE = 1 << 0,
		ADD_EP = 1 << 1,
		SPAWN_CALTROP = 1 << 2,
		SPAWN_DECOYS = 1 << 3
	}
}
