/*
 * Holds two abstract card bases that share an 88 by 114 size and an "X" count label near the
 * top-left corner. InventoryWindowItem draws the count as a plain label and leaves the icon area,
 * the icon name and the drag permission to subclasses such as the regular item and skill cards.
 * InventorySliderItem draws the count as a button, returns its click, and also asks subclasses for
 * a drag texture.
 */
using CalvoTra.DuelingBlades.GUIUtility.Drag;
using CalvoTra.DuelingBlades.Player;
using CalvoTra.UnityCommons.Util.Window;
using UnityEngine;

namespace CalvoTra.DuelingBlades.Inn.gui.SliderItems
{
       public abstract class InventoryWindowItem : WindowItem
    {
        private static readonly int ITEM_COUNT_OFFSET_X = 12;
        private static readonly int ITEM_COUNT_OFFSET_Y = 10;
        private static readonly int ITEM_COUNT_DIMENSIONS = 10;
        private static readonly int BACKGROUND_WIDTH = 88;
        private static readonly int BACKGROUND_HEIGHT = 114;

        private readonly int itemCount;

        /// <summary>
        /// The count is fixed at construction; for a count of 3 the label reads "X3".
        /// </summary>
        protected InventoryWindowItem(int itemCount)
        {
            this.itemCount = itemCount;
        }

        public float Width
        {
            get { return BACKGROUND_WIDTH; }
        }

        public float Height
        {
            get { return BACKGROUND_HEIGHT; }
        }

        /// <summary>
        /// Subclasses call this after drawing their own content so the count lands on top; it
        /// returns false because a label cannot be clicked.
        /// </summary>
        public virtual bool Draw(float x, float y)
        {

			GUI.Label(new Rect(x + ITEM_COUNT_OFFSET_X, y + ITEM_COUNT_OFFSET_Y, ITEM_COUNT_DIMENSIONS, ITEM_COUNT_DIMENSIONS), 
                "X" + itemCount, GUI.skin.customStyles[12]);

            return false;
        }

        public abstract Rect ItemInfo { get; }

        public abstract string GetIconName { get; }
        public abstract bool DragEnabled();
    }
    public abstract class InventorySliderItem : WindowItem, DragImageItem, DragItemInfo
    {
        private static readonly int ITEM_COUNT_OFFSET_X = 12;
        private static readonly int ITEM_COUNT_OFFSET_Y = 10;
        private static readonly int ITEM_COUNT_DIMENSIONS = 10;
        private static readonly int BACKGROUND_WIDTH = 88;
        private static readonly int BACKGROUND_HEIGHT = 114;

        private readonly int itemCount;

        protected InventorySliderItem(int itemCount)
        {
            this.itemCount = itemCount;
        }

        public float Width
        {
            get { return BACKGROUND_WIDTH; }
        }

        public float Height
        {
            get { return BACKGROUND_HEIGHT; }
        }

        /// <summary>
        /// Unlike InventoryWindowItem, the count here is a button, and Draw returns its click
        /// result.
        /// </summary>
        public virtual bool Draw(float x, float y)
        {

            return GUI.Button(new Rect(x + ITEM_COUNT_OFFSET_X, y + ITEM_COUNT_OFFSET_Y, ITEM_COUNT_DIMENSIONS, ITEM_COUNT_DIMENSIONS), 
                "X" + itemCount, GUI.skin.customStyles[12]);
        }

        public abstract Rect ItemInfo { get; }

        public abstract bool DragEnabled();
        public abstract Texture2D Texture { get; }
    }
}
