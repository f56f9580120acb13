// Stand-in for the Spine runtime (spine-csharp): ExposedList<T>, a list whose backing array is public.
using System;
using System.Collections;
using System.Collections.Generic;

namespace Spine {
    public class ExposedList<T> : IEnumerable<T> {
        public T[] Items;
        public int Count;

        public ExposedList() : this(4) {
        }

        public ExposedList(int capacity) {
            Items = new T[Math.Max(capacity, 0)];
        }

        public void Add(T item) {
            if (Count == Items.Length) {
                Array.Resize(ref Items, Math.Max(4, Items.Length * 2));
            }
            Items[Count++] = item;
        }

        public IEnumerator<T> GetEnumerator() {
            for (int i = 0; i < Count; i++) {
                yield return Items[i];
            }
        }

        IEnumerator IEnumerable.GetEnumerator() {
            return GetEnumerator();
        }
    }
}
