/*
 * Callback handed the new base GameObject after the base appearance changes.
 */
using UnityEngine;

namespace CalvoTra.DuelingBlades.Player.Creation
{
	public delegate void OnUpdatedBaseAppearance(GameObject newBaseObject);
}
