/*
 * Creates character generators by gender, optionally with an inventory and a position and
 * rotation.
 */
using UnityEngine;

namespace CalvoTra.DuelingBlades.Player.Creation
{
	public interface IDuelingBladesCharacterGeneratorFactory
	{
		DuelingBladesCharacterGenerator CreateGenerator(Gender gender);
		DuelingBladesCharacterGenerator CreateGenerator(Gender gender, PlayerInventory playerInventory, Vector3 position, Quaternion rotation);
	}
}
