// Stand-in for the C5 collections library's TreeSet: the members the path finder calls, handed on to SortedSet; not C5's code.
using System.Collections.Generic;

namespace C5
{
    public class TreeSet<T>
    {
        SortedSet<T> m_Set = new SortedSet<T>(Comparer<T>.Default);

        public int Count { get { return m_Set.Count; } }

        public void Clear() { m_Set.Clear(); }

        /// <summary>True if an equal item was already there (item is then set to it); otherwise the item is added.</summary>
        public bool FindOrAdd(ref T item)
        {
            T existing;
            if (m_Set.TryGetValue(item, out existing))
            {
                item = existing;
                return true;
            }
            m_Set.Add(item);
            return false;
        }

        public T DeleteMin()
        {
            T min = m_Set.Min;
            Remove(min);
            return min;
        }

        /// <summary>Re-sorts an item whose sort key may have changed since it was added.</summary>
        public bool Update(T item)
        {
            if (!Remove(item)) return false;
            m_Set.Add(item);
            return true;
        }

        /// <summary>Removes the item itself, found by reference even when its key has changed in place.</summary>
        public bool Remove(T item)
        {
            T found;
            if (m_Set.TryGetValue(item, out found) && ReferenceEquals(found, item)) return m_Set.Remove(item);
            List<T> rest = new List<T>(m_Set.Count);
            bool removed = false;
            foreach (T x in m_Set)
            {
                if (!removed && ReferenceEquals(x, item)) removed = true;
                else rest.Add(x);
            }
            if (removed) m_Set = new SortedSet<T>(rest, Comparer<T>.Default);
            return removed;
        }
    }
}
