/*
 * A tutorial state that exposes an OnUpdate hook for per-update work.
 */
using UnityEngine;

namespace CalvoTra.DuelingBlades.Tutorial
{
	public interface UpdateTutorialState	
	{
		void OnUpdate ();
	}
}
