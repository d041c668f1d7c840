using System.Collections.Generic;

namespace Business.Logic.Algorithmic
{
    /// <summary>
    /// Set built on SortedList with unused byte values; items stay sorted by key.
    /// </summary>
    public class SortedSet<T> : SortedList<T, byte>
    {
        public SortedSet()
        {
        }

        public bool Contains(T value)
        {
            return ContainsKey(value);
        }

        /// <summary>
        /// Adding a duplicate is ignored, unlike SortedList.Add, which would throw.
        /// </summary>
        public void Add(T value)
        {
            // Do nothing if key already exists
            if (ContainsKey(value))
                return;
            // Add new key
            Add(value, 0);
        }

        /// <summary>
        /// The smallest item; the set must not be empty.
        /// </summary>
        public T Min
        {
            get { return Keys[0]; }
        }

        /// <summary>
        /// Walks the items in sorted order, not the key/value pairs of the underlying list.
        /// </summary>
        public new IEnumerator<T> GetEnumerator()
        {
            return Keys.GetEnumerator();
        }
    }
}
