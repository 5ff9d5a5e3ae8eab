/*
 * A drop target with its own Rect that reports through a bool whether it handled a dropped item.
 */
namespace CalvoTra.DuelingBlades.GUIUtility.Drag
{
	public interface DropItemHandler : DragItemInfo
	{
		bool HandleDroppedItem(DragItemInfo itemInfo);
	}
}
