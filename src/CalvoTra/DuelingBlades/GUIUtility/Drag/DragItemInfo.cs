/*
 * Drag and drop participants expose their Rect through ItemInfo.
 */
using UnityEngine;

namespace CalvoTra.DuelingBlades.GUIUtility.Drag
{
	public interface DragItemInfo
	{
		Rect ItemInfo { get; }
	}
}
