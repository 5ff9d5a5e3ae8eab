/*
 * Names the six diamond packs sold through mobile stores, by amount.
 */
using UnityEngine;

namespace CalvoTra.DuelingBlades.Purchase
{
	public enum MobileProductId
	{
		DIAMONDS_20,
		DIAMONDS_55,
		DIAMONDS_120,
		DIAMONDS_260,
		DIAMONDS_700,
		DIAMONDS_1600
	}
}
