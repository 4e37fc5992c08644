/*
 * Maintains an indexed binary heap in which the heap array holds slot numbers by 1-based position
 * and each slot's HeapNode holds the value plus its current heap position, so the handle returned
 * by Enqueue lets Remove find and delete any entry directly. Freed slots form a linked free list
 * through their Index fields, headed by freeHead. Values may be appended unordered and then
 * arranged once by BuildHeap, and after that each Enqueue restores order immediately.
 */
using System;

internal sealed class IndexedPriorityQueue<T0> where T0 : class
{
    /// <summary>
    /// Returns true when the first value belongs nearer the root than the second, and this decides
    /// every sift step.
    /// </summary>
    public delegate bool PriorityComparer (T0 p0,
    T0 p1);

    internal sealed class HeapNode
    {
        internal T0 Value;
        internal int Index;
    }


    private PriorityComparer comparer;

    private int [] heap;

    private HeapNode [] nodes;

    private int count;

    private int capacity;

    /// <summary>
    /// Slot number of the first reusable slot, or 0 when there is none; each free slot's Index
    /// stores the next free slot.
    /// </summary>
    private int freeHead;

    private bool heapified;


    public IndexedPriorityQueue (int a,
    PriorityComparer b)
    {
        comparer = b;

        heap = new int [ a + 1];
        nodes = new HeapNode [ a + 1];
        count = 0;
        capacity = a;
        freeHead = 0;
        heapified = false;

        // Slot 1 exists from the start, so Peek, and Dequeue with count 0, read a null value
        // instead of a missing node.
        heap [ 1] = 1;
        nodes [ 1] = new HeapNode ();
    }

    public bool IsEmpty ()
    {
        return ( this.count == 0);
    }

    private void SiftDown (int a)
    {
        int b = heap [ a];
        while ( true)
        {
            int e = a << 1;
            // A right child exists only when the left child is before the last position, and the
            // better of the two children is chosen.
            if ( e < this.count)
            {
                if ( comparer ( nodes [ heap [ e + 1]].Value, this.nodes [ heap [ e]].Value))
                {
                    ++e;
                }
            }
            int @as = heap [ e];
            if ( ( e > this.count) || comparer ( this.nodes [ b].Value, this.nodes [ @as].Value))
            {
                this.heap [ a] = b;
                this.nodes [ b].Index = a;
                return;
            }
            this.heap [ a] = @as;
            this.nodes [ @as].Index = a;
            a = e;
        }
    }

    private void SiftUp (int a)
    {
        int b = this.heap [ a];
        while ( true)
        {
            int e = a >> 1;
            int @as = this.heap [ e];
            if ( ( e == 0) || this.comparer ( this.nodes [ @as].Value, this.nodes [ b].Value))
            {
                this.heap [ a] = b;
                this.nodes [ b].Index = a;
                return;
            }
            this.heap [ a] = @as;
            this.nodes [ @as].Index = a;
            a = e;
        }
    }

    public void BuildHeap ()
    {
        for ( int a = this.count; a >= 1; --a)
        {
            SiftDown ( a);
        }
        this.heapified = true;
    }

    public ColorMask Enqueue (T0 a)
    {
        int b = this.count + 1;
        this.count = b;
        int e = b;
        // Doubling keeps 2*count within capacity, so SiftDown's child index stays inside the
        // arrays; for example, capacity 4 becomes 8 on the third item.
        if ( ( e * 2) > this.capacity)
        {
            capacity <<= 1;
            Array.Resize < int> ( ref heap, this.capacity + 1);
            Array.Resize < IndexedPriorityQueue <T0 >.HeapNode > ( ref this.nodes, this.capacity + 1);
        }
        int @as;
        if ( this.freeHead == 0)
        {
            @as = e;
        }
        else
        {
            @as = this.freeHead;
            this.freeHead = this.nodes [ @as].Index;
        }
        this.heap [ e] = @as;
        if ( this.nodes [ @as] == null)
        {
            nodes [ @as] = new HeapNode
            {
                Value = a, Index = e
            };
        }
        else
        {
            this.nodes [ @as].Index = e;
            nodes [ @as].Value = a;
        }

        // Before BuildHeap, items are only appended and stay unordered.
        if ( heapified)
        {
            SiftUp ( e);
        }
        return ( new ColorMask
        {
             Value = @as
        });
    }

    public T0 Dequeue ()
    {
        var a = heap [ 1];
        T0 e = nodes [ a].Value;
        if ( this.count > 0)
        {
            heap [ 1] = heap [ this.count];
            HeapNode @as = this.nodes [ heap [ 1]];
            @as.Index = 1;
            nodes [ a].Value = default ( T0);
            // The freed root slot is pushed onto the free list so the next Enqueue reuses it.
            nodes [ a].Index = this.freeHead;
            freeHead = a;
            this.count = ( this.count - 1);
            if ( this.count > 0)
            {
                SiftDown ( 1);
            }
        }
        return ( e);
    }

    public T0 Peek ()
    {
        return ( this.nodes [ heap [ 1]].Value);
    }

    public void Remove (ColorMask a)
    {
        int b = a.Value;
        int e = this.nodes [ b].Index;

        heap [ e] = heap [ this.count];
        this.nodes [ this.heap [ e]].Index = e;
        int @as = e;
        this.count = ( this.count - 1);
        if ( ( @as <= this.count))
        {
            // Once the last entry has been moved into the hole, it sifts down when it is at the
            // root or its parent still ranks ahead of it, and otherwise sifts up.
            if ( ( e <= 1) || this.comparer ( this.nodes [ heap [ e >> 1]].Value, this.nodes [ heap [ e]].Value))
            {
                SiftDown ( e);
            }
            else
            {
                SiftUp ( e);
            }
        }
        this.nodes [ b].Value = default ( T0);
        this.nodes [ b].Index = this.freeHead;
        this.freeHead = b;
    }
}
