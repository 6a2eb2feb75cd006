/*
 * Wraps a Queue<T> and discards the oldest items whenever an Enqueue or a lowered Limit leaves
 * more than Limit items. Other members forward directly to the inner queue. The trimming loops
 * lock on the instance itself.
 */
using System;
using System.Collections.Generic;
using System.Linq;

namespace System.Collections.Generic
{
    [Serializable]
    public class FixedSizedQueue<T>
    {
        private Queue<T> q;

        private int m_Limit = 0;
        /// <summary>
        /// Raising the limit only stores it; lowering it dequeues the oldest items first until the
        /// count fits.
        /// </summary>
        public int Limit
        {
            get
            {
                return m_Limit;
            }
            set
            {
                if (value < m_Limit)
                {
                    lock (this)
                    {
                        while (q.Count > value)
                        {
                            q.Dequeue();
                        }
                    }
                }

                m_Limit = value;
            }
        }

        public int Count 
        {
            get
            {
                return q.Count;
            }
        }

        public FixedSizedQueue(int size)
        {
            // m_Limit starts at 0, so a non-negative size is just stored before q exists.
            Limit = size;
            q = new Queue<T>(Limit);
        }

        public FixedSizedQueue(IEnumerable<T> collection)
        {
            q = new Queue<T>(collection);
            // Limit equals the initial count, e.g. three items give Limit 3, so the next Enqueue
            // drops the oldest.
            Limit = q.Count;
        }

        public void Enqueue(T obj)
        {
            // Adds before trimming: with Limit 3 holding a, b, c, enqueueing d removes a; with
            // Limit 0 each new item is removed at once.
            q.Enqueue(obj);
            lock (this)
            {
                while (q.Count > Limit)
                {
                    q.Dequeue();
                }
            }
        }

        public T Dequeue()
        {
            return q.Dequeue();
        }

        public void CopyTo(T[] array, int idx)
        {
            q.CopyTo(array, idx);
        }

        public void Clear()
        {
            q.Clear();
        }

        public Boolean Contains(T item)
        {
            return q.Contains(item);
        }

        public Queue<T>.Enumerator GetEnumerator()
        {
            return q.GetEnumerator();
        }

        public T Peek()
        {
            return q.Peek();
        }

        public T[] ToArray()
        {
            return q.ToArray();
        }

        public void TrimExcess()
        {
            q.TrimExcess();
        }

        public override bool Equals(object queue)
        {
            // Queue<T> keeps reference Equals, so two wrappers are equal only when they share one
            // inner queue.
            return queue is FixedSizedQueue<T> && q.Equals(((FixedSizedQueue<T>)queue).q);
        }

        public override int GetHashCode()
        {
            return q.GetHashCode();
        }
    }
}
