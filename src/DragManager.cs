using System.Collections.Generic;
using CalvoTra.DuelingBlades.GUIUtility.Drag;
using UnityEngine;

/// <summary>
/// Drag and drop between the registered GUI items. A press on a drag item whose drag is enabled
/// picks it up, its texture follows the cursor, and the release hands it to the first drop
/// handler under the cursor that accepts it; a drop that no handler takes goes to the item's
/// DropToVoidHandler, if it has one. Rects are in GUI coordinates (origin top left).
/// </summary>
public class DragManager : MonoBehaviour
{
    private readonly List<DragImageItem> dragImageItems = new List<DragImageItem>();
    private readonly List<DropItemHandler> dropItemHandlers = new List<DropItemHandler>();

    private DragImageItem draggedItem;

    public void RegisterDragImageItem(DragImageItem dragImageItem)
    {
        dragImageItems.Add(dragImageItem);
    }

    public void UnregisterDragImageItem(DragImageItem dragImageItem)
    {
        dragImageItems.Remove(dragImageItem);
        if (draggedItem == dragImageItem)
        {
            draggedItem = null;
        }
    }

    public void RegisterDropItemHandler(DropItemHandler dropItemHandler)
    {
        dropItemHandlers.Add(dropItemHandler);
    }

    public void UnregisterDropItemHandler(DropItemHandler dropItemHandler)
    {
        dropItemHandlers.Remove(dropItemHandler);
    }

    private void OnGUI()
    {
        Vector2 mousePosition = new Vector2(Input.mousePosition.x, Screen.height - Input.mousePosition.y);

        if (draggedItem == null)
        {
            if (Input.GetMouseButtonDown(0))
            {
                draggedItem = findDragItem(mousePosition);
            }
            return;
        }

        if (Input.GetMouseButtonUp(0))
        {
            DragImageItem droppedItem = draggedItem;
            draggedItem = null;
            drop(droppedItem, mousePosition);
            return;
        }

        Rect itemRect = draggedRect(draggedItem, mousePosition);
        GUI.DrawTexture(itemRect, draggedItem.Texture);
    }

    private DragImageItem findDragItem(Vector2 mousePosition)
    {
        foreach (DragImageItem dragImageItem in dragImageItems)
        {
            if (dragImageItem.ItemInfo.Contains(mousePosition) && dragImageItem.DragEnabled())
            {
                return dragImageItem;
            }
        }
        return null;
    }

    /// <summary>
    /// Handlers are asked in registration order; the first that accepts the item ends the drop.
    /// </summary>
    private void drop(DragImageItem droppedItem, Vector2 mousePosition)
    {
        foreach (DropItemHandler dropItemHandler in dropItemHandlers.ToArray())
        {
            if (dropItemHandler != droppedItem && dropItemHandler.ItemInfo.Contains(mousePosition) && dropItemHandler.HandleDroppedItem(droppedItem))
            {
                return;
            }
        }

        DropToVoidHandler dropToVoidHandler = droppedItem as DropToVoidHandler;
        if (dropToVoidHandler != null)
        {
            dropToVoidHandler.HandleDroppedToVoid();
        }
    }

    /// <summary>
    /// The item's own size, centred on the cursor.
    /// </summary>
    private static Rect draggedRect(DragItemInfo itemInfo, Vector2 mousePosition)
    {
        Rect itemRect = itemInfo.ItemInfo;
        return new Rect(mousePosition.x - itemRect.width / 2, mousePosition.y - itemRect.height / 2, itemRect.width, itemRect.height);
    }
}
