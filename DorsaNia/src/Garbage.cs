using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Linq;
using DorsaNia.API;

namespace DorsaNia
{
    /// <summary>
    /// The nodes that have left the queues of a group, kept until the end of their event:
    /// then the event is dropped and, when it implements IEventTerminate, terminated.
    /// </summary>
    internal class Garbage
    {
        private Dictionary<LockedQueueNode<ReceiverEvent>, EndCode> nodes = new Dictionary<LockedQueueNode<ReceiverEvent>, EndCode>();
        private PerformanceCounter counter;
        private ILogger logger;

        public Garbage(ILogger logger, string performanceCategory, string counterName, string groupName)
        {
            this.logger = logger;
            this.counter = new PerformanceCounter(performanceCategory, counterName, "Garbage " + groupName, false);
            this.counter.RawValue = 0;
        }

        /// <summary>
        /// Number of nodes waiting in the garbage
        /// </summary>
        public int Count
        {
            get { return nodes.Count; }
        }

        /// <summary>
        /// Put a node in the garbage with the code its event ends with
        /// </summary>
        public void Add(LockedQueueNode<ReceiverEvent> node, EndCode code)
        {
            nodes.Add(node, code);
            counter.RawValue = nodes.Count;
        }

        /// <summary>
        /// Drop the events of which no node is locked any more and that no queue of the group still
        /// holds; the nodes of one event are matched by ReceiverEventComparer. An event ends with
        /// the highest code of its nodes.
        /// </summary>
        public void Empty(GlobalQueue<ReceiverEvent> queues)
        {
            foreach (var ev in nodes.Keys.GroupBy(n => n, new ReceiverEventComparer()).ToList())
            {
                if (ev.Any(n => n.Locked) || queues.Find(ev.Key))
                    continue;

                EndCode code = ev.Max(n => nodes[n]);
                foreach (LockedQueueNode<ReceiverEvent> n in ev)
                {
                    nodes.Remove(n);
                }

                IEventTerminate terminate = ev.Key.Element.GeneratorEvent as IEventTerminate;
                if (terminate != null)
                {
                    try
                    {
                        terminate.Terminate(ev.Key.Element.EventContext, code, logger);
                    }
                    catch (Exception ex)
                    {
                        logger.Write(LoggerLevel.Error, "Error on Terminate of event " + ev.Key.Element.GeneratorEvent.ToString(), ex);
                    }
                }
            }
            counter.RawValue = nodes.Count;
        }
    }
}
