/*
 * Presents several collections as one read-only collection without copying their elements.
 * Enumeration, Contains, CopyTo, Count and the indexer all walk the registered collections in
 * their stored order. AddCollection re-sorts that order by Count, largest first, each time a
 * collection is added. Sizes are compared only at that moment, so inner collections that later
 * grow or shrink keep their old position. Every mutating member throws NotSupportedException.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;

namespace UniversalPlantViewerShared.Collections
{
    public class CombinedCollection<T> : ICollection<T>
    {
        private readonly List<ICollection<T>> _collections = new List<ICollection<T>>();

        public void AddCollection(ICollection<T> list)
        {
            _collections.Add(list);

            //We sort to put the larger collections first.
            //Should make a big difference on large amount of elements on smaller lists, so they don't need to iterate
            //all the large lists
            _collections.Sort(SortListByCountDescending);
        }

        /// <summary>
        /// Comparing b to a gives descending order: counts 3 and 10 put the 10-element collection
        /// first. List.Sort is not stable, so collections of equal size may end up in either order.
        /// </summary>
        private int SortListByCountDescending(ICollection<T> a, ICollection<T> b)
        {
            return b.Count.CompareTo(a.Count);
        }

        /// <summary>
        /// Lazy iterator: _collections and each inner collection are read only as the caller
        /// advances. The order is the sorted one, not the order in which collections were added.
        /// </summary>
        public IEnumerator<T> GetEnumerator()
        {
            foreach (var collection in _collections)
            {
                foreach (var elem in collection)
                {
                    yield return elem;
                }
            }
        }

        IEnumerator IEnumerable.GetEnumerator()
        {
            return GetEnumerator();
        }

        public void Add(T item)
        {
            throw new NotSupportedException();
        }

        public void Clear()
        {
            throw new NotSupportedException();
        }

        /// <summary>
        /// Stops at the first inner collection that reports the item, so later collections are not
        /// searched.
        /// </summary>
        public bool Contains(T item)
        {
            foreach (var collection in _collections)
            {
                if (collection.Contains(item))
                    return true;
            }
            return false;
        }

        /// <summary>
        /// The offset advances by each inner Count. For counts 5 and 2 at arrayIndex 0, the first
        /// collection fills slots 0–4 and the second fills 5–6. Bounds checking is left to each
        /// inner CopyTo.
        /// </summary>
        public void CopyTo(T[] array, int arrayIndex)
        {
            foreach (var collection in _collections)
            {
                collection.CopyTo(array, arrayIndex);
                arrayIndex += collection.Count;
            }
        }

        public bool Remove(T item)
        {
            throw new NotSupportedException();
        }

        /// <summary>
        /// Recomputed on every read by summing the inner counts, so the result reflects any changes
        /// to the inner collections.
        /// </summary>
        public int Count
        {
            get
            {
                int total = 0;
                foreach (var collection in _collections)
                {
                    total += collection.Count;
                }
                return total;
            }
        }

        public bool IsReadOnly => true;

        /// <summary>
        /// Subtracts each collection's count until the index falls inside one. For counts 10 and 3,
        /// index 11 skips the first, becomes 1, and returns element 1 of the second. ElementAt may
        /// have to enumerate a collection that is not a list. An index past the total throws
        /// IndexOutOfRangeException.
        /// </summary>
        public T this[int index]
        {
            get
            {
                foreach (var collection in _collections)
                {
                    if (index < collection.Count)
                    {
                        return collection.ElementAt(index);
                    }
                    else {
                        index -= collection.Count;
                    }
                }

                throw new IndexOutOfRangeException();
            }
            set
            {
                throw new NotSupportedException();
            }
        }
    }
}
