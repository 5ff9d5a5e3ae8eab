/*
 * Draws window items in a grid that fills column by column: columnRowInfo.y is the number of rows
 * and columnRowInfo.x the number of visible columns. CurrentPosition is the first visible column,
 * and PageWindow and SlideWindow move it. Items outside the visible columns are skipped. Each
 * visible item is placed at the window origin plus its cell index times the padding plus the
 * item's size. Draw returns the last drawn item whose own Draw returned true.
 */
using System.Collections.Generic;
using CalvoTra.UnityCommons.Util;
using UnityEngine;

namespace CalvoTra.UnityCommons.Util.Window
{
public class WindowGridRenderer
{
    public List<WindowItem> Items;
    protected readonly Vector2 columnRowInfo;
    private readonly Rect window;
    private readonly float padding;
    public int CurrentPosition;
    protected readonly int itemsPerPage;

    public WindowGridRenderer(List<WindowItem> items, Vector2 columnRowInfo, Rect window, float padding) {
        Items = items;
        this.columnRowInfo = columnRowInfo;
        this.window = window;
        this.padding = padding;
        itemsPerPage = (int)(columnRowInfo.x * columnRowInfo.y);
    }

    public WindowGridRenderer(Vector2 columnRowInfo, Rect window, float padding) : this(new List<WindowItem>(), columnRowInfo, window, padding) { }

    public virtual WindowItem Draw() {
        WindowItem item = null;
        for (int i = 0; i < Items.Count; i++) {
            WindowItem windowItem = Items[i];
            Vector2 position = getGridPosition(i);
            // Example: with 2 rows, item 5 sits in column 2, row 1; with CurrentPosition 1 its
            // visible column is 1.
            int offsetColumnItemPositions = (int)(position.x - CurrentPosition);
            if (offsetColumnItemPositions < 0) {
                continue;
            }
            if (offsetColumnItemPositions >= columnRowInfo.x) {
                continue;
            }
            // Each item's own size sets its spacing, so items of mixed sizes spread unevenly.
            float itemWindowLocationX = window.x + (offsetColumnItemPositions * (padding + windowItem.Width));
            float itemWindowLocationY = window.y + (position.y * (padding + windowItem.Height));
            // WindowItem.Draw returns true by default, so with base items the last visible item is
            // returned.
            if (windowItem.Draw(itemWindowLocationX, itemWindowLocationY)) {
                UnityEngine.Debug.Log("Drawing item");
                item = windowItem;
            }
        }
        if (item != null) {
            UnityEngine.Debug.Log("No item null!: ");
        }
        return item;
    }

    private Vector2 getGridPosition(float count) {
        // Index to (column, row) for column-major filling: column = floor(i / rows) and row = i %
        // rows.
        return new Vector2(Mathf.Floor(count / columnRowInfo.y), count % columnRowInfo.y);
    }
}
}
