/*
 * One-based paging over a collection. MaxPages is recomputed from the live item count on each
 * read, so a collection that changes size changes the page count. The CurrentPage setter is the
 * only path that changes the page, and it throws PageDoesNotExistException outside 1 to MaxPages.
 * That includes stepping past either end with GoToNextPage or GoToPreviousPage.
 */
using System;
using System.Collections.Generic;
using CalvoTra.UnityCommons.Util.Exception;

namespace CalvoTra.UnityCommons.Util
{
    public class PageInfo<T>
    {
        private int currentPage = 1;
        private readonly int itemsPerPage;
        /// <summary>
        /// Public and replaceable; PageWindow.SetItems swaps it and then clamps the page itself,
        /// because this class does not re-check CurrentPage.
        /// </summary>
        public ICollection<T> items;

        public PageInfo(int itemsPerPage, ICollection<T> items) {
            this.itemsPerPage = itemsPerPage;
            this.items = items;
        }

        public int CurrentPage {
            get { return currentPage; }
            set {
                if (value < 1 || value > MaxPages) {
                    throw new PageDoesNotExistException();
                }
                currentPage = value;
            }
        }

        public bool IsOnFirstPage {
            get { return CurrentPage == 1; }
        }

        public bool IsOnLastPage {
            get { return CurrentPage == MaxPages; }
        }

        public int MaxPages {
            // For example, 10 items at 4 per page give ceil(2.5) = 3. An empty collection still
            // gives 1 page.
            get { return Math.Max(1, (int) Math.Ceiling((double) items.Count / itemsPerPage)); }
        }

        public void GoToPreviousPage() {
            CurrentPage--;
        }

        public void GoToNextPage() {
            CurrentPage++;
        }
    }
}
