/*
 * Keeps a binary min-first heap over 1-based positions. Heap entries index into nodes, and each
 * HeapNode records its own heap position, so the handle from Enqueue can later remove that item
 * where it sits. Freed node slots are chained through HeapPosition, starting at freeList. Items
 * enqueued before BuildHeap are only appended; BuildHeap orders them, and every later Enqueue
 * sifts up. comparer(a, b) returning true means a belongs above b.
 */
using System;

internal sealed class PriorityQueue<T> where T : class
{
    private PriorityQueue<T>.ItemComparer comparer;
    private int[] heap;
    private PriorityQueue<T>.HeapNode[] nodes;
    private int count;
    private int capacity;
    private int freeList;
    private bool heapBuilt;

    /// <summary>
    /// Index 0 is unused, so both arrays get one extra slot. Slot 1 starts with an empty node that
    /// the first Enqueue reuses.
    /// </summary>
    public PriorityQueue(int initialCapacity, PriorityQueue<T>.ItemComparer itemComparer)
    {
        comparer = itemComparer;
        heap = new int[initialCapacity + 1];
        nodes = new PriorityQueue<T>.HeapNode[initialCapacity + 1];
        count = 0;
        capacity = initialCapacity;
        freeList = 0;
        heapBuilt = false;
        heap[1] = 1;
        nodes[1] = new PriorityQueue<T>.HeapNode();
    }

    public bool IsEmpty()
    {
        return count == 0;
    }

    private void SiftDown(int position)
    {
        int nodeIndex = heap[position];
        while (true)
        {
            // The child is at 2 × position. child < count means a right sibling exists, and the
            // sibling the comparer prefers is chosen.
            int child = position << 1;
            if (child < count)
            {
                if (comparer(nodes[heap[child + 1]].Value, nodes[heap[child]].Value))
                {
                    child++;
                }
            }
            // heap[child] is read before the bounds test. The growth rule in Enqueue keeps 2 ×
            // count within capacity, so this read stays inside the array.
            int childIndex = heap[child];
            if (child > count || comparer(nodes[nodeIndex].Value, nodes[childIndex].Value))
            {
                heap[position] = nodeIndex;
                nodes[nodeIndex].HeapPosition = position;
                return;
            }
            heap[position] = childIndex;
            nodes[childIndex].HeapPosition = position;
            position = child;
        }
    }

    private void SiftUp(int position)
    {
        int nodeIndex = heap[position];
        while (true)
        {
            int parent = position >> 1;
            int parentIndex = heap[parent];
            // Reaching position 1 gives parent 0, which ends the climb. heap[0] is a valid index,
            // so the read is harmless.
            if (parent == 0 || comparer(nodes[parentIndex].Value, nodes[nodeIndex].Value))
            {
                heap[position] = nodeIndex;
                nodes[nodeIndex].HeapPosition = position;
                return;
            }
            heap[position] = parentIndex;
            nodes[parentIndex].HeapPosition = position;
            position = parent;
        }
    }

    public void BuildHeap()
    {
        for (int position = count; position >= 1; position--)
        {
            SiftDown(position);
        }
        heapBuilt = true;
    }

    public HeapHandle Enqueue(T item)
    {
        count = count + 1;
        int position = count;
        // Capacity doubles once 2 × position would pass it. With capacity 4, the third Enqueue
        // gives 6 > 4, so capacity becomes 8 and both arrays grow to length 9. Array.Resize keeps
        // the existing entries.
        if (position * 2 > capacity)
        {
            capacity <<= 1;
            Array.Resize<int>(ref heap, capacity + 1);
            Array.Resize<PriorityQueue<T>.HeapNode>(ref nodes, capacity + 1);
        }
        int nodeIndex;
        // freeList 0 means no free slot, because slot 0 is never used.
        if (freeList == 0)
        {
            nodeIndex = position;
        }
        else
        {
            nodeIndex = freeList;
            // A free slot's HeapPosition holds the next free slot, so this pops the head of the
            // chain.
            freeList = nodes[nodeIndex].HeapPosition;
        }
        heap[position] = nodeIndex;
        if (nodes[nodeIndex] == null)
        {
            nodes[nodeIndex] = new PriorityQueue<T>.HeapNode()
            {
                Value = item, HeapPosition = position
            };
        }
        else
        {
            nodes[nodeIndex].HeapPosition = position;
            nodes[nodeIndex].Value = item;
        }
        if (heapBuilt)
        {
            SiftUp(position);
        }
        return new HeapHandle()
        {
            Index = nodeIndex
        };
    }

    /// <summary>
    /// On an empty queue, nothing changes and the value of the node at heap[1] is returned. That
    /// node has been cleared, so the result is null.
    /// </summary>
    public T Dequeue()
    {
        int nodeIndex = heap[1];
        T result = nodes[nodeIndex].Value;
        if (count > 0)
        {
            // The last entry moves to the root. The old root's slot is cleared and pushed onto the
            // free chain, and the new root sifts down.
            heap[1] = heap[count];
            nodes[heap[1]].HeapPosition = 1;
            nodes[nodeIndex].Value = null;
            nodes[nodeIndex].HeapPosition = freeList;
            freeList = nodeIndex;
            count = count - 1;
            if (count > 0)
            {
                SiftDown(1);
            }
        }
        return result;
    }

    public T Peek()
    {
        return nodes[heap[1]].Value;
    }

    /// <summary>
    /// The handle must refer to an item still in the queue, because its slot is recycled here and
    /// may go to a later Enqueue. The last entry fills the gap. It sifts up if it beats its new
    /// parent and down otherwise. If the removed item was the last entry, position is above count
    /// and no sift happens.
    /// </summary>
    public void Remove(HeapHandle handle)
    {
        int nodeIndex = handle.Index;
        int position = nodes[nodeIndex].HeapPosition;
        heap[position] = heap[count];
        nodes[heap[position]].HeapPosition = position;
        count = count - 1;
        if (position <= count)
        {
            if (position > 1 && !comparer(nodes[heap[position >> 1]].Value, nodes[heap[position]].Value))
            {
                SiftUp(position);
            }
            else
            {
                SiftDown(position);
            }
        }
        nodes[nodeIndex].Value = null;
        nodes[nodeIndex].HeapPosition = freeList;
        freeList = nodeIndex;
    }

    internal sealed class HeapNode
    {
        internal T Value;
        internal int HeapPosition;
    }

    public delegate bool ItemComparer(T first, T second);
}
