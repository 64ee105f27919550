/*
 * Growable array that keeps its storage on Clear, so refilling reuses it without allocating.
 */
using System;

namespace Railways.PathClasses {
  public class PerformantList<T> {
    T[] items;

    public PerformantList(int capacity) {
      items = new T[capacity];
    }

    public int Count { get; private set; }

    public T this[int index] => items[index];

    public void Add(T item) {
      if(Count == items.Length) {
        // Growth doubles plus one, so capacity 0 becomes 1.
        Array.Resize(ref items, Count * 2 + 1);
      }
      items[Count++] = item;
    }

    public void Clear() {
      Count = 0;
    }
  }
}
