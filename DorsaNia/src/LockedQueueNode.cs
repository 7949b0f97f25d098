namespace DorsaNia
{
    /// <summary>
    /// An element of a LockedQueue; a locked node at the head of its queue holds the queue
    /// </summary>
    internal class LockedQueueNode<E>
    {
        E element;
        volatile bool locked;

        public LockedQueueNode(E element)
        {
            this.element = element;
            locked = false;
        }

        public E Element
        {
            get { return element; }
        }

        /// <summary>
        /// Set by the dispatcher when a receiver takes the node, cleared by the receiver's thread
        /// when it has run it.
        /// </summary>
        public bool Locked
        {
            get { return locked; }
            set { locked = value; }
        }
    }
}
