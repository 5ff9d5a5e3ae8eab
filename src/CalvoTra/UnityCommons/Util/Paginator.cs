/*
 * Copies a collection and enumerates only the page chosen by PageInfo.CurrentPage, while the
 * indexer reads and writes any position in the whole copy.
 */
using System.Collections;
using System.Collections.Generic;
using System.Linq;

namespace CalvoTra.UnityCommons.Util
{
    public class Paginator<T> : IEnumerable<T>
    {
        readonly List<T> items;
        public readonly int ItemsPerPage;
        public readonly PageInfo<T> PageInfo;

        public Paginator(ICollection<T> items, int itemsPerPage)
        {
            // Later changes to the passed collection are not seen here.
            this.items = new List<T>(items);
            this.ItemsPerPage = itemsPerPage;
            this.PageInfo = new PageInfo<T>(itemsPerPage, items);
        }

        IEnumerator IEnumerable.GetEnumerator()
        {
            return this.GetEnumerator();
        }

        public T this[int index]
        {
            get { return items[index]; }
            set { items[index] = value; }
        }

        public IEnumerator<T> GetEnumerator()
        {
            // Pages count from 1: CurrentPage 3 with 10 per page skips 20, yielding indices 20 to
            // 29.
            int skipCount = (this.PageInfo.CurrentPage - 1) * this.ItemsPerPage;
            return items.Skip(skipCount).Take(this.ItemsPerPage).GetEnumerator();
        }
    }
}
