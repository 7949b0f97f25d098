using System;
using System.Linq;
using DorsaNia.API;

namespace DorsaNia
{
    /// <summary>
    /// Runs one receiver on the event node last registered with it. Unlocking the node after a
    /// successful Run lets its queue move on.
    /// </summary>
    internal class ReceiverLauncher
    {
        LockedQueueNode<ReceiverEvent> node;
        ReceiverPoolEntry receiver;
        ILogger logger;
        private object forlock=new object();

        public ReceiverLauncher(ReceiverPoolEntry rcv,ILogger logger)
        {
            receiver = rcv;
            this.logger = logger;
            node = null;
        }

        /// <summary>
        /// The node is replaced, not queued, so only the latest registration is run.
        /// </summary>
        public void RegisterNewEvent(LockedQueueNode<ReceiverEvent> n)
        {
            lock (forlock)
            {
                node = n;
            }
        }

        /// <summary>
        /// Called from a group in MonoThread mode
        /// </summary>
        public void RunMonoThreading()
        {
            // The node registered when the run begins: a later registration does not change it.
            LockedQueueNode<ReceiverEvent> n;
            lock (forlock)
            {
                n = node;
            }
            if (receiver.Instance != null)
            {
                try
                {
                    // On an exception the node stays locked and the error is only logged. A null
                    // receiver Instance also leaves the node locked.
                    receiver.Instance.Run(n.Element.GeneratorEvent, n.Element.EventContext);
                    n.Locked = false;
                }
                catch (Exception ex)
                {
                    logger.Write(LoggerLevel.Error, "Error on Run method for receiver " + receiver.Name, ex);
                }
            }
            // The event is not held once run: an event that has left its group can be finalized.
            lock (forlock)
            {
                if (node == n)
                    node = null;
            }
        }

        /// <summary>
        /// Called from a group in Non Synchronous Threadpool mode.(launched by specialised thread)
        /// Called from a group in synchronous  Threadpool mode
        /// </summary>
        public void RunPoolThreading(object stateInfo)
        {
            // The node registered when the run begins: a later registration does not change it.
            LockedQueueNode<ReceiverEvent> n;
            lock (forlock)
            {
                n = node;
            }
            if (receiver.Instance != null)
            {
                try
                {
                    receiver.Instance.Run(n.Element.GeneratorEvent, n.Element.EventContext);
                    n.Locked = false;
                }
                catch (Exception ex)
                {
                    logger.Write(LoggerLevel.Error, "Error on Run method for receiver " + receiver.Name, ex);
                }
            }
            // The event is not held once run: an event that has left its group can be finalized.
            lock (forlock)
            {
                if (node == n)
                    node = null;
            }
        }
    }
}
