/*
 * A popup-menu entity that also reports the position for its popup.
 */
using UnityEngine;

namespace CalvoTra.UnityCommons.Util.ClickHandler
{
	public interface StaticPopupMenuEntity : ClickableEntity, PopupMenuEntity
	{
		Vector2 PopupPosition { get; }
	}
}
