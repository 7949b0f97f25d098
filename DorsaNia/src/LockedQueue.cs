using System.Collections;
using System.Collections.Generic;

namespace DorsaNia
{
    /// <summary>
    /// Thread-safe FIFO of nodes. Dequeue gives nothing while the head node is locked, which keeps
    /// the nodes behind it in order.
    /// </summary>
    internal class LockedQueue<E> : IEnumerable<LockedQueueNode<E>>
    {
        private Queue<LockedQueueNode<E>> nodes = new Queue<LockedQueueNode<E>>();
        private object forlock = new object();

        /// <summary>
        /// Put element at the end of the queue in a new node
        /// </summary>
        public void Enqueue(E element)
        {
            Enqueue(new LockedQueueNode<E>(element));
        }

        /// <summary>
        /// Put an existing node at the end of the queue; it keeps its Locked flag
        /// </summary>
        public void Enqueue(LockedQueueNode<E> node)
        {
            lock (forlock)
            {
                nodes.Enqueue(node);
            }
        }

        /// <summary>
        /// Take the node at the head of the queue; null when the queue is empty or its head locked
        /// </summary>
        public LockedQueueNode<E> Dequeue()
        {
            lock (forlock)
            {
                if (nodes.Count == 0 || nodes.Peek().Locked)
                    return null;
                return nodes.Dequeue();
            }
        }

        public int Count
        {
            get
            {
                lock (forlock)
                {
                    return nodes.Count;
                }
            }
        }

        /// <summary>
        /// Nodes are equal when they hold the same element, so the node of an event in one queue
        /// finds the node of the same event in another.
        /// </summary>
        public bool Contains(LockedQueueNode<E> node)
        {
            lock (forlock)
            {
                foreach (LockedQueueNode<E> n in nodes)
                {
                    if (object.Equals(n.Element, node.Element))
                        return true;
                }
            }
            return false;
        }

        /// <summary>
        /// Enumerates a copy of the queue taken at the call
        /// </summary>
        public IEnumerator<LockedQueueNode<E>> GetEnumerator()
        {
            lock (forlock)
            {
                return ((IEnumerable<LockedQueueNode<E>>)nodes.ToArray()).GetEnumerator();
            }
        }

        IEnumerator IEnumerable.GetEnumerator()
        {
            return GetEnumerator();
        }
    }
}
