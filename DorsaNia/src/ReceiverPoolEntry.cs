using System;
using System.Threading;
using DorsaNia.API;

namespace DorsaNia
{
    /// <summary>
    /// A receiver of a group: its configuration, its instance and the launcher running it on one
    /// event at a time
    /// </summary>
    internal class ReceiverPoolEntry
    {
        string name;
        ReceiverConfiguration configuration;
        int order;
        ILogger logger;
        ServiceContext serviceContext;
        GroupContext groupContext;
        IReceiver instance;
        ReceiverLauncher launcher;
        volatile bool available;

        public ReceiverPoolEntry(string name, ReceiverConfiguration configuration, int order, ILogger logger, ServiceContext serviceContext, GroupContext groupContext)
        {
            this.name = name;
            this.configuration = configuration;
            this.order = order;
            this.logger = logger;
            this.serviceContext = serviceContext;
            this.groupContext = groupContext;
            instance = null;
            launcher = new ReceiverLauncher(this, logger);
            available = true;
        }

        /// <summary>
        /// Receiver Name
        /// </summary>
        public string Name
        {
            get { return name; }
        }

        public GroupContext GroupContext
        {
            get { return groupContext; }
        }

        /// <summary>
        /// The receiver, null until Initialize succeeds
        /// </summary>
        public IReceiver Instance
        {
            get { return instance; }
        }

        /// <summary>
        /// False while the receiver runs an event
        /// </summary>
        public bool IsAvailable
        {
            get { return available; }
        }

        /// <summary>
        /// Create and initialize the receiver; a failure is logged and leaves no instance
        /// </summary>
        public void Initialize()
        {
            try
            {
                Type receivertype = Type.GetType(configuration.ReceiverType, true, true);
                IReceiver receiver = (IReceiver)Activator.CreateInstance(receivertype);
                receiver.Initialize(new ReceiverContext(serviceContext, groupContext, name, order, configuration.ReceiverThreading,
                        new GenericInitialisation(configuration.ReceiverSettings), logger));
                instance = receiver;
            }
            catch (Exception ex)
            {
                logger.Write(LoggerLevel.Error, "Error : unable to create and initialize Receiver " + name + " of type " + configuration.ReceiverType, ex);
            }
        }

        /// <summary>
        /// Run the receiver on the node, on a thread of its own (MonoThread) or on the thread pool
        /// </summary>
        public void Launch(LockedQueueNode<ReceiverEvent> node, bool poolThreading)
        {
            available = false;
            launcher.RegisterNewEvent(node);
            if (poolThreading || configuration.ReceiverThreading == ReceiverThreading.PoolThread)
            {
                ThreadPool.QueueUserWorkItem(new WaitCallback(RunPoolThreading));
            }
            else
            {
                Thread thread = new Thread(new ThreadStart(RunMonoThreading));
                thread.Name = name;
                thread.Start();
            }
        }

        /// <summary>
        /// Terminate the receiver at stop
        /// </summary>
        public void Terminate()
        {
            if (instance != null)
            {
                try
                {
                    instance.Terminate();
                }
                catch (Exception ex)
                {
                    logger.Write(LoggerLevel.Error, "Error on Terminate method for receiver " + name, ex);
                }
            }
        }

        private void RunMonoThreading()
        {
            launcher.RunMonoThreading();
            available = true;
        }

        private void RunPoolThreading(object stateInfo)
        {
            launcher.RunPoolThreading(stateInfo);
            available = true;
        }
    }
}
