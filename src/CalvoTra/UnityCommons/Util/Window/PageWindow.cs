/*
 * Adds page navigation to the grid renderer. A PageInfo shares the renderer's item list, and the
 * current page becomes a column offset: CurrentPosition = (page - 1) × visible columns. Draw shows
 * the previous and next buttons only when not on the first or last page, labels the page, and then
 * draws the base grid. Enabled gates only the buttons; setting Currentpage directly still moves.
 */
using System.Collections.Generic;
using UnityEngine;

namespace CalvoTra.UnityCommons.Util.Window
{
    public class PageWindow : WindowGridRenderer
    {
        public bool Enabled = true;

        private readonly PageInfo<WindowItem> PageInfo;

        private readonly GuiInfo leftButtonInfo, rightButtonInfo;
        private readonly GuiInfo pageNumberInfo;

        public PageWindow(List<WindowItem> items, Vector2 columnRowInfo, Rect window, GuiInfo leftButtonInfo, GuiInfo rightButtonInfo, GuiInfo pageNumberInfo, float padding) : base(items, columnRowInfo, window, padding) {
            // Uses itemsPerPage, which the base constructor has already computed from columns ×
            // rows.
            PageInfo = new PageInfo<WindowItem>(itemsPerPage, items);
            this.leftButtonInfo = leftButtonInfo;
            this.rightButtonInfo = rightButtonInfo;
            this.pageNumberInfo = pageNumberInfo;
        }

        public int GetMaxPages {
            get { return PageInfo.MaxPages; }
        }

        public int ItemsCount {
            get { return PageInfo.items.Count; }
        }

        public int Currentpage {
            get { return PageInfo.CurrentPage; }
            set {
                PageInfo.CurrentPage = value;
                updateCurrentPosition();
            }
        }

        /// <summary>
        /// Points both the renderer and PageInfo at the new list. When the list shrinks, the page
        /// is clamped through Currentpage, so CurrentPosition follows.
        /// </summary>
        public void SetItems(List<WindowItem> windowItems) {
            Items = windowItems;
            this.PageInfo.items = windowItems;
            if (PageInfo.CurrentPage > PageInfo.MaxPages) {
                Currentpage = PageInfo.MaxPages;
            }
        }

        private void goToNextPage() {
            if (Enabled) {
                PageInfo.GoToNextPage();
                updateCurrentPosition();
            }
        }

        private void goToPreviousPage() {
            if (Enabled) {
                PageInfo.GoToPreviousPage();
                updateCurrentPosition();
            }
        }

        private void updateCurrentPosition() {
            // Example: with 3 visible columns, page 2 gives a CurrentPosition of 3, so the grid
            // shows columns 3 to 5.
            CurrentPosition = (int)((PageInfo.CurrentPage - 1) * columnRowInfo.x);
        }

        public override WindowItem Draw() {
            if (!PageInfo.IsOnFirstPage) {
                // GUI.Button returns true in the frame the button is clicked.
                if (GUI.Button(leftButtonInfo.Rect, string.Empty, GUI.skin.GetStyle(leftButtonInfo.StyleName))) {
                    goToPreviousPage();
                }
            }

            if (!PageInfo.IsOnLastPage) {
                if (GUI.Button(rightButtonInfo.Rect, string.Empty, GUI.skin.GetStyle(rightButtonInfo.StyleName))) {
                    goToNextPage();
                }
            }

            // Renders text such as "Page (2/5)".
            GUI.Label(pageNumberInfo.Rect, "Page (" + PageInfo.CurrentPage + "/" + PageInfo.MaxPages + ")", GUI.skin.GetStyle(pageNumberInfo.StyleName));
            return base.Draw();
        }
    }
}
