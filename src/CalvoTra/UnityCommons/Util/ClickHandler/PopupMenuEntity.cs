/*
 * A clickable entity that supplies a popup menu.
 */
using UnityEngine;

namespace CalvoTra.UnityCommons.Util.ClickHandler
{
	public interface PopupMenuEntity : ClickableEntity
	{
		PopupMenu GetPopupMenu ();
	}
}
