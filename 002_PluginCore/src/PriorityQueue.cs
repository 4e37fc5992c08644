/*
 * Merges a batch sorted once with a heap. Items added before Sort are kept in an array, and Sort
 * orders them through an index permutation. Later items go into the IndexedPriorityQueue. Dequeue
 * and Peek compare the last sorted entry with the heap top and take whichever the comparer
 * favours. Sort must run before Dequeue or Peek while batched items remain, since indices is built
 * only there.
 */
using System;
using System.Collections.Generic;

internal sealed class PriorityQueue<T> where T : class
{
    private const int InsertionThreshold = 10;

    private IndexedPriorityQueue<T>.PriorityComparer comparer;

    private IndexedPriorityQueue<T> sortableHeap;
    private T[] items;
    private int[] indices;
    /// <summary>
    /// Live sorted positions. Whenever it is positive, the slot at indices[count - 1] is non-null.
    /// </summary>
    private int count;
    private int capacity;
    private bool sorted;

    public PriorityQueue(int capacity, IndexedPriorityQueue<T>.PriorityComparer comparer)
    {
        this.comparer = comparer;
        this.sortableHeap = new IndexedPriorityQueue<T>(capacity, comparer);

        this.items = new T[capacity];
        this.count = 0;
        this.capacity = capacity;
        this.sorted = false;
    }

    public bool IsEmpty()
    {
        if (this.count > 0) return false;

        return this.sortableHeap.IsEmpty();
    }

    private static void Swap(ref int a, ref int b)
    {
        int t = a;
        a = b;
        b = t;
    }

    public void Sort()
    {
        var stack = new Stack<SortRange>();
        var seed = 2016473283u;
        int left = 0;
        int right = this.count - 1;

        // Sorts positions rather than items, so slots handed out by Add stay valid.
        this.indices = new int[this.count + 1];
        for (int i = left, j = 0; i <= right; i++, j++)
        {
            this.indices[i] = j;
        }

        stack.Push(new SortRange { Start = left, End = right });

        while (stack.Count > 0)
        {
            var range = stack.Pop();
            left = range.Start;
            right = range.End;

            // Ranges of more than InsertionThreshold + 1 elements are partitioned. Shorter ones go
            // to insertion sort below.
            while (right > left + InsertionThreshold)
            {
                // Wrapping uint step. The modulo by right - left + 1 keeps the pivot within [left,
                // right].
                seed = (seed * 1539415821u + 1u);
                int pivotIndex = left + (int)((long)seed % (right - left + 1));

                int t = this.indices[pivotIndex];
                this.indices[pivotIndex] = this.indices[left];
                this.indices[left] = t;

                int i = left - 1;
                int j = right + 1;

                // Swaps before the crossing check, so the swap after the loop undoes the one made
                // once i and j crossed.
                while (true)
                {
                    while (!this.comparer(this.items[this.indices[++i]], this.items[t])) ;
                    do { } while (!this.comparer(this.items[t], this.items[this.indices[--j]]));
                    Swap(ref this.indices[i], ref this.indices[j]);
                    if (i >= j) break;
                }

                Swap(ref this.indices[i], ref this.indices[j]);

                // Pushes the larger side and keeps looping on the smaller, which bounds the stack
                // depth.
                if (i - left < right - j)
                {
                    stack.Push(new SortRange { Start = j + 1, End = right });
                    right = i - 1;
                }
                else
                {
                    stack.Push(new SortRange { Start = left, End = i - 1 });
                    left = j + 1;
                }
            }

            for (int i = left + 1; i <= right; i++)
            {
                int t = this.indices[i];
                int j = i;

                // An element shifts left past each predecessor until the comparer favours it. The
                // favoured item therefore ends at the top, where Dequeue reads.
                while (j > left && !this.comparer(this.items[t], this.items[this.indices[j - 1]]))
                {
                    this.indices[j] = this.indices[j - 1];
                    j--;
                }

                this.indices[j] = t;
            }
        }

        this.capacity = this.count;
        this.sorted = true;

        this.sortableHeap.BuildHeap();
    }

    public ColorMask Add(T item)
    {
        if (this.sorted)
        {
            return this.sortableHeap.Enqueue(item);
        }

        int index = this.count;
        this.count = index + 1;

        // Grows once the new count reaches capacity. For example, capacity 4 doubles to 8 on the
        // fourth Add.
        if (this.count >= this.capacity)
        {
            this.capacity <<= 1;
            Array.Resize(ref this.items, this.capacity);
        }

        this.items[index] = item;

        // Negative tokens mark batched items. Slot 0 gives -1 and slot 4 gives -5.
        return new ColorMask { Value = -index - 1 };
    }

    public T Dequeue()
    {
        if (this.count == 0)
        {
            return this.sortableHeap.Dequeue();
        }

        T item = this.items[this.indices[this.count - 1]];
        if (!this.sortableHeap.IsEmpty())
        {
            T heapItem = this.sortableHeap.Peek();
            // The heap item wins only when comparer(heapItem, item) holds.
            if (this.comparer(heapItem, item))
            {
                return this.sortableHeap.Dequeue();
            }
        }

        // Drops the taken position and any positions below it already cleared by Remove.
        do
        {
            this.count--;
            if (count <= 0)
            {
                break;
            }
        } while (this.items[this.indices[count - 1]] == null);

        return item;
    }

    public T Peek()
    {
        if (this.count == 0)
        {
            return this.sortableHeap.Peek();
        }

        T item = this.items[this.indices[this.count - 1]];
        if (!this.sortableHeap.IsEmpty())
        {
            T heapItem = this.sortableHeap.Peek();
            if (this.comparer(heapItem, item))
            {
                return heapItem;
            }
        }

        return item;
    }

    public void Remove(ColorMask index)
    {
        var intIndex = index.Value;

        if (intIndex >= 0)
        {
            this.sortableHeap.Remove(index);
            return;
        }

        // Decodes the token, so -5 becomes slot 4. The cleared slot is then skipped by the trim
        // loop below and by Dequeue.
        intIndex = -intIndex - 1;
        this.items[intIndex] = null;

        // Trims only trailing cleared positions. Deeper ones wait until Dequeue reaches them.
        while (this.count > 0 && this.items[this.indices[this.count - 1]] == null)
        {
            this.count--;
        }
    }

    private struct SortRange
    {
        internal int Start, End;
    }
}
