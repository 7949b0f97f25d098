/*
 * Holds named queues of elements, each split into one sub-queue per EventPriority, and routes
 * enqueue and dequeue calls by one of three modes. A unique queue owns a single queue built in the
 * constructor. Independent queues each receive their own entry for every unnamed enqueue.
 * Sequential queues pass an element from the first-created queue toward the last one. Dequeue
 * scans priorities in ascending numeric enum order unless priority is ignored; then only the
 * Normal sub-queue exists and it is the one used. The queues dictionary is shared by every member,
 * and its enumeration order stands for the order of creation.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using DorsaNia.API;

namespace DorsaNia
{
    class GlobalQueue<E>
    {
        /// <summary>
        /// With ignorePriority set, every element is filed under this single priority, and it is
        /// the only sub-queue that the constructor and Create build.
        /// </summary>
        protected const EventPriority UNIQUE_QUEUE_PRIORITY = EventPriority.Normal;
        private readonly string UNIQUE_QUEUE_NAME = "unique_queue";

        protected queueType type;
	    protected bool ignorePriority,lockOnDequeue;
        protected Dictionary<string,PriorityLockedQueue<E>> queues;
        /// <summary>
        /// Keyed by the integer value of each priority, so iterating Values yields priorities from
        /// the lowest numeric value to the highest; both Dequeue methods rely on this order.
        /// </summary>
        protected SortedList<int, EventPriority> sortedPriority;
        protected string uniqueQueueName;
        protected string performanceCategory,counterName;



        /// <summary>
        /// Constructor
        /// </summary>        
        public GlobalQueue(queueType queuetype, bool ignorepriority, bool lockondequeue, string uniquequeuename, string performancecategory, string countername)
        {
	        type = queuetype;
	        ignorePriority = ignorepriority;
	        lockOnDequeue = lockondequeue;
            performanceCategory = performancecategory;
            counterName = countername;
            // A null or empty name falls back to the default name, which also becomes the
            // performance counter instance name of the unique queue.
            if (string.IsNullOrEmpty(uniquequeuename))
            {
                uniqueQueueName = UNIQUE_QUEUE_NAME;
            }
            else
            {
                uniqueQueueName = uniquequeuename;
            }

            Array priorities = Enum.GetValues(typeof(EventPriority));
            sortedPriority = new SortedList<int,EventPriority>();
            foreach (EventPriority priority in priorities)
            {
                sortedPriority.Add((int)priority, priority) ;
            }

            // Queue names are compared case-insensitively, so "A" and "a" address the same queue
            // and adding both throws.
            queues = new Dictionary<string,PriorityLockedQueue<E>>(StringComparer.InvariantCultureIgnoreCase);

            switch(type)
            {
                // Only the unique mode builds a queue here; the other modes start empty and need
                // Create before any enqueue or dequeue.
                case queueType.uniqueQueue:
                    PriorityLockedQueue<E> priorityQueue = new PriorityLockedQueue<E>(performanceCategory,counterName,uniqueQueueName);
                    // Sub-queues are built the same way here and in Create: one Normal sub-queue
                    // when priority is ignored, otherwise one per EventPriority value.
                    if (ignorePriority)
                    {
                        priorityQueue.Add(UNIQUE_QUEUE_PRIORITY, new LockedQueue<E>());
                    }
                    else
                    {
                        foreach (EventPriority priority in priorities)
                        {
                            priorityQueue.Add(priority, new LockedQueue<E>());
                        }
                    }
                    queues.Add(uniqueQueueName, priorityQueue);
                    break;
            }
        }

        /// <summary>
        /// Passes a null name, so the default unique queue name is used.
        /// </summary>
        public GlobalQueue(queueType queuetype, bool ignorepriority, bool lockondequeue, string performancecategory, string countername) : this(queuetype,ignorepriority,lockondequeue,null,performancecategory,countername) { }

        public void Create(string queueName, string counterInstanceName)
        {
            // In unique mode this does nothing, because the single queue already exists.
            if (type != queueType.uniqueQueue)
            {
                PriorityLockedQueue<E> priorityQueue = new PriorityLockedQueue<E>(performanceCategory,counterName,counterInstanceName);
                if (ignorePriority)
                {
                    priorityQueue.Add(UNIQUE_QUEUE_PRIORITY, new LockedQueue<E>());
                }
                else
                {
                    foreach (EventPriority priority in Enum.GetValues(typeof(EventPriority)))
                    {
                        priorityQueue.Add(priority, new LockedQueue<E>());
                    }
                }
                // Add throws ArgumentException when the name, ignoring case, is already present.
                queues.Add(queueName, priorityQueue);
            }
        }

        public void Remove(string queueName)
        {
            // The indexer throws KeyNotFoundException for an unknown name, before anything is
            // removed.
            var removed = queues[queueName];
            queues.Remove(queueName);
            // Copied without the freed slot, which a queue created later would otherwise take:
            // the queues keep the order of creation that sequential queues follow.
            queues = new Dictionary<string, PriorityLockedQueue<E>>(queues, StringComparer.InvariantCultureIgnoreCase);
            // The queue is disposed only after it has left the dictionary, so no later lookup by
            // name can reach it.
            removed.Dispose();
        }

        /// <summary>
        /// Gives count of queues
        /// </summary>
        public int Count
        {
            get { return queues.Count; }
        }

        public int EventsCount
        {
            get 
            {
                int count = 0;
                // Sums each queue's own EventsCount.
                foreach (var entry in queues) { count += entry.Value.EventsCount; }
                return count;
            }
        }

        public void RefreshCounter()
        {
            foreach (var entry in queues) { entry.Value.RefreshCounter(); }
        }

        /// <summary>
        /// Put element at the end of the queue
        /// </summary>
        /// <param name="element">element to enqueue</param>
        /// <param name="priority">priority associated to element</param>
        public void Enqueue(E element, EventPriority priority, string queueName)
        {
            if (element == null)
            {
                throw new ArgumentNullException("element","element must not be null");
            }
            EventPriority localpriority;
            // When priorities are ignored, the priority is replaced by Normal, so the lookup below
            // finds the only sub-queue that exists.
            if (ignorePriority)
            {
                localpriority = UNIQUE_QUEUE_PRIORITY;
            }
            else
            {
                localpriority = priority;
            }

            switch (type)
            {
                case queueType.uniqueQueue:
                    queues[uniqueQueueName][localpriority].Enqueue(element);
                    break;

                case queueType.sequentialQueue:
                case queueType.independantQueue:
                    // Both non-unique modes target the named queue here; an unknown name makes the
                    // indexer throw KeyNotFoundException.
                    queues[queueName][localpriority].Enqueue(element);
                    break;

                default:
                    throw new ArgumentOutOfRangeException("type", "Value of enumeration type is unknwon " + type.ToString());
            }
        }

        /// <summary>
        /// Put element at the end of the queue
        /// </summary>
        /// <param name="element">element to enqueue</param>
        /// <param name="priority">priority associated to element</param>
        public void Enqueue(E element, EventPriority priority)
        {
            if (element == null)
            {
                throw new ArgumentNullException("element", "element must not be null");
            }
            EventPriority localpriority;
            if (ignorePriority)
            {
                localpriority = UNIQUE_QUEUE_PRIORITY;
            }
            else
            {
                localpriority = priority;
            }

            switch (type)
            {
                case queueType.uniqueQueue:
                    queues[uniqueQueueName][localpriority].Enqueue(element);
                    break;

                case queueType.independantQueue:
                    // The same element is enqueued into every queue, once per queue.
                    foreach (string queueName in queues.Keys)
                    {
                        queues[queueName][localpriority].Enqueue(element);
                    }
                    break;

                //enqueue element in first queue only
                case queueType.sequentialQueue:
                    // ElementAt(0) is the earliest-created queue still present, given the rebuild
                    // in Remove; it throws when no queue has been created.
                    queues.ElementAt(0).Value[localpriority].Enqueue(element);
                    break;

                default:
                    throw new ArgumentOutOfRangeException("type", "Value of enumeration type is unknwon " + type.ToString());
            }
        }

        /// <summary>
        /// Take element from the head of the queue
        /// </summary>
        public LockedQueueNode<E> Dequeue(string queueName)
        {
            LockedQueueNode<E> result;
            string localQueueName;
            // In unique mode the argument is ignored and the single queue is read.
            if(type == queueType.uniqueQueue)
            {
                localQueueName = uniqueQueueName;
            }
            else
            {
                localQueueName = queueName;
            }
            switch (type)
            {                    
                case queueType.uniqueQueue:
                case queueType.sequentialQueue:
                case queueType.independantQueue:
                    if (ignorePriority)
                    {
                        // The count test skips the dequeue when the Normal sub-queue is empty.
                        if (queues[localQueueName][UNIQUE_QUEUE_PRIORITY].Count>0)
                        {
                            result = queues[localQueueName][UNIQUE_QUEUE_PRIORITY].Dequeue();
                            if (result != null)
                            {
                                if (lockOnDequeue)
                                {
                                    result.Locked = true;
                                }
                                return result;
                            }
                        }
                    }
                    else
                    {
                        // The first non-empty sub-queue in ascending priority order wins, so
                        // elements of a later priority wait until all earlier sub-queues are
                        // drained.
                        foreach (EventPriority priority in sortedPriority.Values)
                        {                            
                            result = queues[localQueueName][priority].Dequeue();
                            if (result != null)
                            {
                                if (lockOnDequeue)
                                {
                                    result.Locked = true;
                                }
                                return result;
                            }
                        }
                    }
                break;                        

                default:
                    throw new ArgumentOutOfRangeException("type", "Value of enumeration type is unknwon " + type.ToString());
            }
            // Reached when no sub-queue of the chosen queue returned an element.
            return null;
        }

        /// <summary>
        /// Take element from the head of the queue
        /// </summary>
        public LockedQueueNode<E> Dequeue(out string queueName)
        {
            // The name stays null when nothing is found, so callers can tell which queue, if any,
            // supplied the element.
            queueName = null;
            LockedQueueNode<E> result;
            switch (type)
            {
                case queueType.uniqueQueue:
                    queueName = uniqueQueueName;
                    return Dequeue(uniqueQueueName);                                  

                //dequeue element from each queue which has element with higher priority
                case queueType.independantQueue:
                    // Queues are scanned in creation order and the first queue holding any element
                    // wins, so earlier queues are served before later ones.
                    foreach (string queue in queues.Keys)
                    {                            
                        result = Dequeue(queue);
                        if (result != null)
                        {
                            queueName = queue;
                            return result;
                        }
                    }
                    break;

                //dequeue element from last queue, or from an older queue and move it to the next queue
                case queueType.sequentialQueue:
                   // With no queue at all, DequeueSequential would ask for the element at index
                   // -1, so the count is tested first.
                   if (queues.Count > 0)
                   {
                       if (ignorePriority)
                       {
                           // With priorities ignored only the Normal sub-queue exists, so a single
                           // pass decides the result.
                           return DequeueSequential(UNIQUE_QUEUE_PRIORITY, out queueName);
                       }
                       else
                       {
                           // Each priority is run through the whole chain of queues before the
                           // next priority is tried.
                           foreach (EventPriority priority in sortedPriority.Values)
                           {
                               result = DequeueSequential(priority, out queueName);
                               if (result != null)
                               {
                                   return result;
                               }
                           }
                       }
                   }
                    break;

                default:
                    throw new ArgumentOutOfRangeException("type", "Value of enumeration type is unknwon " + type.ToString());
            }
            return null;
        }

        /// <summary>
        /// Look for element in each queue and each priority
        /// </summary>
        /// <param name="node">element to find</param>
        /// <returns>true at first occurence of element, otherwise false</returns>
        public bool Find(LockedQueueNode<E> node)
        {
            // Stops at the first sub-queue whose Contains reports the node; the equality used is
            // whatever that sub-queue's Contains applies.
            foreach(var queue in queues.Values)
            {
                foreach(var subqueue in queue.Values)
                {
                    if(subqueue.Contains(node))
                    {
                        return true;
                    }
                }
            }
            return false;
        }

        /// <summary>
        /// Dequeue element from last queue, try to dequeue from other queues if empty, and re-enqueue in the following queue
        /// </summary>
        protected LockedQueueNode<E> DequeueSequential(EventPriority ep, out string queueName)
        {
            queueName = null;
            LockedQueueNode<E> result;

            //dequeue from last queue
            var entry = queues.ElementAt(queues.Count-1);
            result = entry.Value[ep].Dequeue();
            if (result != null)
            {
                if (lockOnDequeue)
                {
                    result.Locked = true;
                }
                queueName = queues.ElementAt(queues.Count - 1).Key;
                return result;
            }
            else
            {
                if (queues.Count > 1)
                {
                    // Walks backwards from the second-to-last queue. Example with queues A, B, C:
                    // C and B are empty and A holds x, so x is taken from A, enqueued into B and
                    // returned with the name "A".
                    for (int i = queues.Count - 2; i >= 0; i--)
                    {
                        //dequeue from other queue
                        entry = queues.ElementAt(i);
                        result = entry.Value[ep].Dequeue();
                        if (result != null)
                        {
                            if (lockOnDequeue)
                            {
                                result.Locked = true;
                            }
                            //enqueue in next queue to keep sequential behavior
                            var lastqueue = queues.ElementAt(i + 1);
                            // The returned node also stays in the chain, one queue further on,
                            // with its Locked flag already set when lockOnDequeue is on, so a
                            // later call can dequeue it from there.
                            lastqueue.Value[ep].Enqueue(result);
                            // The reported name is the queue the element came from, not the one it
                            // moved into.
                            queueName = queues.ElementAt(i).Key;
                            return result;
                        }
                    }
                }
            }
            return null;
        }

        /// <summary>
        /// Build string from dictionnary
        /// </summary>
        /// <returns>string which contains dictionnary entries</returns>
        public string DumpQueues(string message)
        {
            StringBuilder str;
            // A non-empty message becomes the first line of the dump.
            if (string.IsNullOrEmpty(message))
            {
                str = new StringBuilder();
            }
            else
            {
                str = new StringBuilder(message + "\n");
            }

            foreach (var item in queues)
            {
                str.AppendLine("    Queue : " + item.Key);
                // Lists each priority with its element count, then each element with its Locked
                // flag and the element's ToString text, indented by level.
                foreach (var subitem in item.Value)
                {
                    str.AppendLine("        Priority : " + subitem.Key.ToString() + " (" + subitem.Value.Count.ToString() + ")");
                    foreach (LockedQueueNode<E> elt in subitem.Value)
                    {
                        str.AppendLine("            Element : locked=" + elt.Locked.ToString() + " " + elt.Element.ToString());
                    }
                }
            }
            return str.ToString();
        }
    }
}
