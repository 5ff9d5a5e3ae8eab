/*
 * A clickable entity that also reacts to double clicks.
 */
using UnityEngine;

namespace CalvoTra.UnityCommons.Util.ClickHandler
{
	public interface DoubleClickableEntity : ClickableEntity
	{
		void HandleDoubleClick ();
	}
}
