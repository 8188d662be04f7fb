/*
 * Counts how often each value is seen, using a dictionary from value to count, reports zero for
 * values never seen, and lists the seen values ordered by their counts.
 */
using System.Collections.Generic;
using System.Linq;


namespace CalviTo.data
{
    public class Counter<T>
    {
        private Dictionary<T, uint> _storage;

        public Counter()
        {
            _storage = new Dictionary<T, uint>();
        }

        public void CountOne(T t)
        {
            // The first occurrence of a value creates its entry with count 1; a null value makes
            // the dictionary throw.
            if (_storage.ContainsKey(t))
            {
                _storage[t]++;
            }
            else
            {
                _storage.Add(t, 1);
            }
        }

        public uint HowMany(T t)
        {
            uint count = (uint)0;

            if (_storage.ContainsKey(t))
            {
                count = _storage[t];
            }

            return count;
        }

        /// <summary>
        /// Ties keep the dictionary's enumeration order because OrderBy and OrderByDescending are
        /// stable; e.g. counts {a:1, b:3, c:3} give [b, c, a] by default.
        /// </summary>
        public List<T> ToOrderedList(bool descending = true)
        {
            List<T> orderedList = new List<T>();
            List<KeyValuePair<T, uint>> pairs = new List<KeyValuePair<T, uint>>();
            foreach (KeyValuePair<T, uint> p in _storage)
            {
                pairs.Add(p);
            }
            IOrderedEnumerable<KeyValuePair<T, uint>> ordered = null;
            if (descending)
            {
                ordered = pairs.OrderByDescending(p => p.Value);
            } else
            {
                ordered = pairs.OrderBy(p => p.Value);
            }
            
            if (ordered != null)
            {
                orderedList = ordered.Select(p => p.Key).ToList();
            }
            
            return orderedList;
        }
    }
}
