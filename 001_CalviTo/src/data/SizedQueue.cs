/*
 * A bounded FIFO that drops its oldest item when full, so it keeps only the most recent values;
 * e.g. capacity 3 holding [a, b, c] becomes [b, c, d] after enqueuing d.
 */
using System.Collections;
using System.Collections.Generic;
using System.Linq;

namespace CalviTo.data
{
    public class SizedQueue<T>
    {
        private Queue<T> _queue;
        private int _capacity;
        private object _queueLock = new object();

        public SizedQueue(int capacity)
        {
            this._capacity = capacity;
            this._queue = new Queue<T>(this._capacity);
        }

        /// <summary>
        /// Prefills the queue to full capacity, so the first Enqueue already evicts one of the
        /// initial values.
        /// </summary>
        public SizedQueue(int capacity, T initialValue)
        {
            this._capacity = capacity;
            this._queue = new Queue<T>(this._capacity);

            for (int i = 0; i < this._capacity; i++)
            {
                this._queue.Enqueue(initialValue);
            }
        }

        public void Enqueue(T val)
        {
            lock(_queueLock)
            {
                if (_queue.Count == _capacity)
                {
                    _queue.Dequeue();
                }

                _queue.Enqueue(val);
            }
        }

        /// <summary>
        /// Returns an array copy taken under the lock, oldest first, so callers can enumerate it
        /// while other threads keep enqueuing.
        /// </summary>
        public IEnumerable<T> GetData()
        {
            lock(_queueLock)
            {
                return _queue.ToArray();
            }
        }

        public void Clear()
        {
            lock(_queueLock)
            {
                _queue.Clear();
            }
        }
    }
}
