/*
 * A draggable item with a texture and its own drag-enabled check.
 */
using UnityEngine;

namespace CalvoTra.DuelingBlades.GUIUtility.Drag
{
	public interface DragImageItem : DragItemInfo
	{
		Texture2D Texture { get; }

		bool DragEnabled();
	}
}
