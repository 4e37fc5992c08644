internal sealed partial class KeyedList<T> where T : class
{
    private ContainerBase container;
    /// <summary>
    /// Decides equality for lookups: it is called with the search key first and a stored value
    /// second.
    /// </summary>
    private KeyedList<T>.KeyMatcher matcher;
    /// <summary>
    /// Sentinel of a circular doubly linked chain; the list is empty exactly when head.next points
    /// back to head.
    /// </summary>
    private KeyedList<T>.Node head;

    public KeyedList(ContainerBase container, KeyedList<T>.KeyMatcher matcher)
    {
        this.container = container;
        this.matcher = matcher;
        this.Initialize();
    }

    public bool IsEmpty()
    {
        return this.head.next == this.head;
    }

    public void Clear()
    {
        this.container.OnFinishUsing<KeyedList<T>.Node>(ref this.head);
    }

    public KeyedList<T>.Node Find(T key)
    {
        return this.FindFrom(this.head, key);
    }

    /// <summary>
    /// Walks forward from head.next and stops at the first node the matcher accepts, or at the
    /// first node whose Value is null; that node is returned when nothing matches.
    /// </summary>
    public KeyedList<T>.Node FindNode(T key)
    {
        KeyedList<T>.Node node = this.head;
        do
        {
            node = node.next;
            if ((object)node.Value == null)
            {
                break;
            }
        } while (!this.matcher(key, node.Value));
        return node;
    }

    public KeyedList<T>.Node First()
    {
        return this.head.next;
    }

    /// <summary>
    /// Joins the node's neighbours to each other before passing the node to the container, so the
    /// chain stays closed around the gap.
    /// </summary>
    public void Remove(KeyedList<T>.Node node)
    {
        node.next.previous = node.previous;
        node.previous.next = node.next;
        this.container.OnFinishUsing<KeyedList<T>.Node>(ref node);
    }

    public sealed class Node : IFactoryItem<KeyedList<T>.Node>
    {
        internal T Value;
        internal KeyedList<T>.Node previous;
        internal KeyedList<T>.Node next;

        public T GetValue()
        {
            return this.Value;
        }

        public KeyedList<T>.Node GetPrevious()
        {
            return this.previous;
        }

        public KeyedList<T>.Node GetNext()
        {
            return this.next;
        }

        /// <summary>
        /// Both factory callbacks wipe the value and links, so a reused node carries nothing from
        /// its last list.
        /// </summary>
        public void AddItem(ContainerBase container)
        {
            this.Value = default(T);
            this.previous = null;
            this.next = null;
        }

        public void RemoveItem(ContainerBase container)
        {
            this.Value = default(T);
            this.previous = null;
            this.next = null;
        }
    }

    public delegate bool KeyMatcher(T key, T candidate);
}
