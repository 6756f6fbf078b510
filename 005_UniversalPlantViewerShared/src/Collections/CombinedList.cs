/*
 * Joins several lists into one read-only list without copying their elements. A global index maps
 * onto the lists in their stored order, and AddCollection re-sorts that order by Count, largest
 * first, after each addition. Enumeration, Contains, CopyTo, IndexOf and the indexer all follow
 * that same order, so positions stay consistent across them. Sizes are compared only when a list
 * is added. Adding, inserting, removing, clearing and setting items all throw
 * NotSupportedException.
 */
using System;
using System.Collections;
using System.Collections.Generic;

namespace UniversalPlantViewerShared.Collections
{
    public class CombinedList<T> : IList<T>
    {
        private readonly List<IList<T>> _lists = new List<IList<T>>();

        public void AddCollection(IList<T> list)
        {
            _lists.Add(list);

            //We sort to put the larger collections first.
            //Should make a big difference on large amount of elements on smaller lists, so they don't need to iterate
            //all the large lists
            _lists.Sort(SortListByCountDescending);
        }

        /// <summary>
        /// Reversed comparison for descending order: counts 4 and 9 put the 9-element list first.
        /// Lists of equal size may land in either order because List.Sort is not stable.
        /// </summary>
        private int SortListByCountDescending(IList<T> a, IList<T> b)
        {
            return b.Count.CompareTo(a.Count);
        }

        /// <summary>
        /// Yields lazily, list by list, in sorted order rather than in the order the lists were
        /// added.
        /// </summary>
        public IEnumerator<T> GetEnumerator()
        {
            foreach (var list in _lists)
            {
                foreach (var elem in list)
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

        public bool Contains(T item)
        {
            foreach (var list in _lists)
            {
                if (list.Contains(item))
                    return true;
            }
            return false;
        }

        /// <summary>
        /// Each list is written at the running offset, which then advances by that list's Count.
        /// For counts 9 and 4 at arrayIndex 2, the lists fill slots 2–10 and 11–14.
        /// </summary>
        public void CopyTo(T[] array, int arrayIndex)
        {
            foreach (var list in _lists)
            {
                list.CopyTo(array, arrayIndex);
                arrayIndex += list.Count;
            }
        }

        public bool Remove(T item)
        {
            throw new NotSupportedException();
        }

        /// <summary>
        /// Summed anew on each read, so it tracks changes in the inner lists.
        /// </summary>
        public int Count
        {
            get
            {
                int total = 0;
                foreach (var list in _lists)
                {
                    total += list.Count;
                }
                return total;
            }
        }

        public bool IsReadOnly => true;

        /// <summary>
        /// Returns the first match in sorted order, offset by the sizes of the lists before it. For
        /// counts 9 and 4 with the item at position 2 of the second list, the result is 9 + 2 = 11.
        /// Returns -1 when no list contains the item.
        /// </summary>
        public int IndexOf(T item)
        {
            int currentIndex = 0;
            foreach (var list in _lists)
            {
                int index = list.IndexOf(item);
                if (index != -1)
                    return currentIndex + index;

                currentIndex += list.Count;
            }
            return -1;
        }

        public void Insert(int index, T item)
        {
            throw new NotSupportedException();
        }

        public void RemoveAt(int index)
        {
            throw new NotSupportedException();
        }

        /// <summary>
        /// Inverse of IndexOf: index 11 with counts 9 and 4 skips the first list, becomes 2, and
        /// returns list[2] of the second. An index at or beyond the total throws
        /// IndexOutOfRangeException.
        /// </summary>
        public T this[int index]
        {
            get
            {
                foreach (var list in _lists)
                {
                    if (index < list.Count)
                    {
                        return list[index];
                    }
                    index -= list.Count;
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
