// Stand-in for NGUI: BetterList<T>, NGUI's list with a public buffer and size.
using System.Collections;
using System.Collections.Generic;

public class BetterList<T> : IEnumerable<T> {
    public T[] buffer;
    public int size = 0;

    public IEnumerator<T> GetEnumerator() {
        for (int i = 0; i < size; ++i) yield return buffer[i];
    }

    IEnumerator IEnumerable.GetEnumerator() {
        return GetEnumerator();
    }

    public void Add(T item) {
        if (buffer == null || size == buffer.Length) {
            T[] newList = new T[buffer == null ? 32 : buffer.Length << 1];
            if (buffer != null && size > 0) buffer.CopyTo(newList, 0);
            buffer = newList;
        }
        buffer[size++] = item;
    }

    public bool Remove(T item) {
        if (buffer == null) return false;
        EqualityComparer<T> comp = EqualityComparer<T>.Default;
        for (int i = 0; i < size; ++i) {
            if (comp.Equals(buffer[i], item)) {
                --size;
                buffer[i] = default(T);
                for (int b = i; b < size; ++b) buffer[b] = buffer[b + 1];
                buffer[size] = default(T);
                return true;
            }
        }
        return false;
    }
}
