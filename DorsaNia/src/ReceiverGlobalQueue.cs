using System.Linq;
using DorsaNia.API;

namespace DorsaNia
{
    /// <summary>
    /// The receivers of a group, one queue per receiver in their configured order, and the garbage
    /// the events leave the group by.
    /// </summary>
    internal class ReceiverGlobalQueue : GlobalQueue<ReceiverEvent>
    {
        ReceiverPool receivers = new ReceiverPool();
        bool poolThreading;
        Garbage garbage;

        /// <summary>
        /// Constructor
        /// </summary>
        /// <param name="poolthreading">every receiver runs on the thread pool</param>
        /// <param name="garbage">the garbage of the group</param>
        public ReceiverGlobalQueue(queueType queuetype, bool ignorepriority, bool lockondequeue, string performancecategory, string countername, bool poolthreading, Garbage garbage)
            : base(queuetype, ignorepriority, lockondequeue, performancecategory, countername)
        {
            poolThreading = poolthreading;
            this.garbage = garbage;
        }

        /// <summary>
        /// Add a receiver and its queue; the queues keep the order of creation
        /// </summary>
        public void Create(ReceiverPoolEntry receiver)
        {
            receivers.Add(receiver.Name, receiver);
            Create(receiver.Name, "Receiver " + receiver.GroupContext.Name + "." + receiver.Name);
        }

        public int GarbageCount
        {
            get { return garbage.Count; }
        }

        public bool AllReceiversAvailable
        {
            get { return receivers.AllAvailable; }
        }

        public void InitializeReceivers()
        {
            foreach (ReceiverPoolEntry receiver in receivers.Values)
            {
                receiver.Initialize();
            }
        }

        public void TerminateReceivers()
        {
            foreach (ReceiverPoolEntry receiver in receivers.Values)
            {
                receiver.Terminate();
            }
        }

        /// <summary>
        /// Give each available receiver the next event of its queue.
        /// In a sequential queue the node moves locked to the head of the next receiver's queue,
        /// which it holds until this receiver has run it; the last receiver's node goes to the garbage.
        /// </summary>
        public void DequeueAndLaunch()
        {
            for (int i = queues.Count - 1; i >= 0; i--)
            {
                string queueName = queues.ElementAt(i).Key;
                ReceiverPoolEntry receiver = receivers[queueName];
                if (!receiver.IsAvailable)
                    continue;

                LockedQueueNode<ReceiverEvent> node = Dequeue(queueName);
                // A receiver before this one stopped the sequence: the event leaves the group
                while (node != null && type == queueType.sequentialQueue && node.Element.EventContext.ReceiverReturn == ConditionalReturn.StopSequence)
                {
                    node.Locked = false;
                    garbage.Add(node, EndCode.StopSequence);
                    node = Dequeue(queueName);
                }
                if (node == null)
                    continue;

                node.Locked = true;
                if (type == queueType.sequentialQueue && i < queues.Count - 1)
                {
                    EventPriority priority = ignorePriority ? UNIQUE_QUEUE_PRIORITY : node.Element.GeneratorEvent.Priority;
                    queues.ElementAt(i + 1).Value[priority].Enqueue(node);
                }
                else
                {
                    garbage.Add(node, EndCode.EndSequence);
                }
                receiver.Launch(node, poolThreading);
            }
            RefreshCounter();
        }

        /// <summary>
        /// Drop the ended events of the garbage
        /// </summary>
        public void EmptyGarbage()
        {
            garbage.Empty(this);
        }

        /// <summary>
        /// Move the queued events that are not locked into the garbage, ended by the stop of the service
        /// </summary>
        public void FlushInGarbage()
        {
            foreach (PriorityLockedQueue<ReceiverEvent> queue in queues.Values)
            {
                foreach (LockedQueue<ReceiverEvent> subqueue in queue.Values)
                {
                    LockedQueueNode<ReceiverEvent> node = subqueue.Dequeue();
                    while (node != null)
                    {
                        garbage.Add(node, EndCode.StopService);
                        node = subqueue.Dequeue();
                    }
                }
            }
            RefreshCounter();
        }
    }
}
