/*
 * A tutorial state that draws through Unity's OnGUI pass.
 */
using UnityEngine;

namespace CalvoTra.DuelingBlades.Tutorial
{
	public interface GuiTutorialState	
	{
		void OnGUI ();
	}
}
