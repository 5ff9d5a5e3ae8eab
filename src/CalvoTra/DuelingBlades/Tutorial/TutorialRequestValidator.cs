/*
 * Checks whether a move position and a facing direction are allowed.
 */
using UnityEngine;

namespace CalvoTra.DuelingBlades.Tutorial
{
	public interface TutorialRequestValidator
	{
		bool ValidMove (Vector2 position);
		bool ValidDirection (short direction);
	}
}
