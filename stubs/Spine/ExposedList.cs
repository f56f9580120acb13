// Stand-in for the Spine runtime (spine-csharp): ExposedList<T>, a list whose backing array is public.
using System.Collections;
using System.Collections.Generic;

namespace Spine {
    public class ExposedList<T> : IEnumerable<T> {
        public T[] Items;
        public int Count;

        public ExposedList() {
            Items = new T[0];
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
