/*
 * Priority queue built on a SortedDictionary of FIFO buckets. Dequeue takes from the bucket with
 * the smallest key, so values with equal priority come out in insertion order.
 */
using System.Collections.Generic;
using System.Linq;

namespace Caravan.WorldMap
{
    internal class PriorityQueue<P, V> {
        private SortedDictionary<P, Queue<V>> list = new SortedDictionary<P, Queue<V>>();
        
        public bool IsEmpty {
            get {
                return list.Count == 0;
            }
        }
        
        public void Enqueue(P priority, V value) {
            Queue<V> q;
            if (!list.TryGetValue(priority, out q))
            {
                q = new Queue<V>();
                list.Add(priority, q);
            }
            q.Enqueue(value);
        }
        
        public V Dequeue() {
            // First() throws on an empty queue, so check IsEmpty first. Emptied buckets are
            // removed, which keeps IsEmpty accurate.
            var pair = list.First();
            var v = pair.Value.Dequeue();
            if (pair.Value.Count == 0) // nothing left of the top priority.
                list.Remove(pair.Key);
            return v;
        }
    }
}
