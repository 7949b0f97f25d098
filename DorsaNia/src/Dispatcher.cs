using System;
using System.Collections.Generic;
using System.Linq;
using System.IO;
using System.Threading;
using DorsaNia.API;

namespace DorsaNia
{
    /// <summary>
    /// Handle all generators and receivers to reach them to exchange message  
    /// </summary>
    internal class Dispatcher
    {
        /// <summary>
        /// Generator and group names are matched ignoring case everywhere in the dispatcher.
        /// </summary>
        Dictionary<string, GeneratorPoolEntry> generators = new Dictionary<string, GeneratorPoolEntry>(StringComparer.InvariantCultureIgnoreCase);
        Dictionary<string, GroupReceiver> groups = new Dictionary<string, GroupReceiver>(StringComparer.InvariantCultureIgnoreCase);

        bool suspend;
        private object forlock=new object();
        ILogger logger;

        GlobalQueue<GeneratorEvent> generatorEvents;
        GlobalQueue<ReceiverEvent> groupEvents;

        bool synchronizeGenerator;
        bool ignorePriorityGenerator;
        int maxThreadsReceivers;

        ServiceContext serviceContext;

        #region Constructor

        /// <summary>
        /// Handle all generators and receivers to reach them to exchange message  
        /// </summary>
        /// <param name="sc">service context</param>
        /// <param name="l">logger instance</param>
        public Dispatcher(ServiceContext sc,ILogger l)
        {
            suspend = false;
            logger = null;
            synchronizeGenerator = false;
            ignorePriorityGenerator = false;
            maxThreadsReceivers=0;

            serviceContext=sc;
            logger = l;
        }
        #endregion
        #region Public : Properties and Indexorer

        internal Dictionary<string, GeneratorPoolEntry> Generators
        {
            get { return generators; }
        }

        /// <summary>
        /// Dispatch is in pause or not
        /// </summary>
        public bool Suspend
        {
            // Only the setter takes the lock. Reads see the field directly.
            get
            {
                return suspend;
            }
            set
            {
                lock (forlock)
                {
                    suspend = value;
                }
            }
        }
        #endregion
        #region Interface

        /// <summary>
        /// Initialize all the generators and all the receivers of the system
        /// </summary>
        /// <param name="gc">the generator part from the configuration file</param>
        /// <param name="grps">the groups part from the configuration file</param>
        public void Initialize(GeneratorsConfiguration gc, GroupsConfiguration grps)
        {
            suspend = false;

            logger.Write(LoggerLevel.Information, "Dispatcher initializing");

            generators.Clear();
            groups.Clear();

            synchronizeGenerator = gc.SynchronizeGenerator;
            ignorePriorityGenerator = gc.IgnorePriority;

            maxThreadsReceivers = grps.MaxThreads;
            // A value of 0 keeps the default limits. A non-zero value changes the whole process's
            // worker limit and keeps the current completion-port maximum.
            if (maxThreadsReceivers != 0)
            {
                int maxWorkerThreads, maxCompletionPortThreads;
                ThreadPool.GetMaxThreads(out maxWorkerThreads, out maxCompletionPortThreads);
                if (!ThreadPool.SetMaxThreads(maxThreadsReceivers, maxCompletionPortThreads))
                {
                    logger.Write(LoggerLevel.Warning, "SetMaxThreads unsuccessful to set " + maxThreadsReceivers.ToString() + " threads");
                }
            }

            DumpPoolTread();

            // Generators must exist before the groups and PrepareQueues, which link subscriptions
            // by generator name.
            InitializeGenerators(gc);
            InitializeReceivers(grps);
            
            logger.Write(LoggerLevel.Information, "Dispatcher initialized");
        }

        /// <summary>
        /// Add a new generator in the pool
        /// </summary>
        /// <param name="gpe">a generator pool entry</param>
        public void Add(GeneratorPoolEntry gpe)
        {
            // add in list
            generators.Add(gpe.Name, gpe);

            // arme delegate
            gpe.Generator.NewEvent += new EventHandler<GeneratorEvent>(Generator_NewEvent);
        }

        /// <summary>
        /// Remove a generator from the pool
        /// </summary>
        /// <param name="gpeName">a generator pool entry name</param>
        public void Remove(string gpeName)
        {
            GeneratorPoolEntry gpe;
            gpe = generators[gpeName];

            // desarme delegate first
            gpe.Generator.NewEvent -= new EventHandler<GeneratorEvent>(Generator_NewEvent);

            // remove from list
            generators.Remove(gpeName);
        }

        /// <summary>
        /// Create and prepare the queue.
        /// This sequences must be sequencial
        /// </summary>
        public void PrepareQueues()
        {
            // construction des Queue
            if (synchronizeGenerator)
                generatorEvents = new GlobalQueue<GeneratorEvent>(queueType.uniqueQueue, ignorePriorityGenerator, false,serviceContext.Name,CoreService.CounterName);
            else
                generatorEvents = new GlobalQueue<GeneratorEvent>(queueType.independantQueue, ignorePriorityGenerator, false, serviceContext.Name, CoreService.CounterName);

            foreach (string gpen in generators.Keys)
            {
                // create queue
                generatorEvents.Create(gpen, "Generator " + gpen);

                // purge group subscribers if already define
                generators[gpen].GroupSubscribers.Clear();
            }

            // domaine groupe
            foreach (var group in groups)
            {
                foreach (string sgen in group.Value.GroupContext.GeneratorSubscriber)
                {
                    if (generators.ContainsKey(sgen))
                        generators[sgen].GroupSubscribers.Add(group.Key);
                    else
                        logger.Write(LoggerLevel.Warning, "Generator '" + sgen + "' in attribute 'subscribe' for group '" + group.Value.Name + "' not found in generator list. It will be ignore.");
                }
            }

            // generator list cleaning while not subscriber is found
            string[] genkeys = new string[generators.Keys.Count];
            // Keys are copied because removing entries while enumerating the dictionary would
            // throw.
            generators.Keys.CopyTo(genkeys,0);
            foreach (var gen in genkeys)
            {
                // Generators that no group subscribes to are dropped together with their queue, so
                // their events are never queued.
                if (generators[gen].GroupSubscribers.Count == 0)
                {
                    generatorEvents.Remove(gen);
                    generators.Remove(gen);
                    logger.Write(LoggerLevel.Warning,"Generator '"+gen+"' was removed while none subscription for it");
                }
            }
        }

        /// <summary>
        /// Initialize all receivers
        /// </summary>
        public void InitializeReceivers()
        {
            foreach (var item in groups)
            {
                item.Value.InitializeReceivers();
            }
        }

        /// <summary>
        /// Dispatch generator and group events
        /// </summary>
        public void Dispatch()
        {
            // dump the pool threading
            DumpPoolTread();

            // While suspended, events stay in the generator and group queues.
            if (!Suspend)
                DispatchGeneratorAndGroup();
        }
        /// <summary>
        /// Send events to receivers
        /// </summary>
        public void LaunchReceivers()
        {
            if (Suspend) return;
            
            foreach (var item in groups)
            {
                item.Value.LaunchReceivers();
            }
        }

        /// <summary>
        /// Clean the garbage
        /// </summary>
        public void EmptyGarbage()
        {
            // decrement garbage counter
            foreach (var item in groups)
            {
                item.Value.ReceiverEvents.EmptyGarbage();
            }
        }

        /// <summary>
        /// Place queue with no locked event int the garbage
        /// </summary>
        public void FlushEventsInGarbage()
        {
            logger.Write(LoggerLevel.Information, "Dispatcher flush events in garbage");
            
            // Events still queued upstream are pushed to the group queues first, so the flush also
            // covers them.
            DispatchGeneratorAndGroup();

            foreach (var item in groups)
            {
                item.Value.ReceiverEvents.FlushInGarbage();
            }
        }

        /// <summary>
        /// Wait while garbage is available
        /// </summary>
        public void WaitGarbageEmpty(int dispatcherFrequency)
        {
            logger.Write(LoggerLevel.Information, "Dispatcher waiting empty garbage");

            FlushEventsInGarbage();
            // EmptyGarbage is called once per pass, with a pause of dispatcherFrequency
            // milliseconds, until every group's garbage count is zero. This loops forever if the
            // garbage never drains.
            do
            {
                if (!IsGarbageEmpty)
                {
                    EmptyGarbage();
                    Thread.Sleep(dispatcherFrequency);
                }

            }
            while (!IsGarbageEmpty);

            // check if next event in the queue make a thread in pool thread mode
            // wait the end of any thread before quit
            WaitEmptyTreadPool();
            logger.Write(LoggerLevel.Information, "Dispatcher garbage is empty");
        }
 
        /// <summary>
        /// Wait while queue is locked
        /// </summary>
        public void WaitQueueEmpty(int dispatcherFrequency)
        {
            logger.Write(LoggerLevel.Information, "Dispatcher waiting empty queue");
            // Suspend is cleared so Dispatch and LaunchReceivers actually move events while the
            // queues drain.
            Suspend = false;

            do
            {
                if (!IsQueueEmpty)
                {
                    Dispatch();
                    LaunchReceivers();

                    Thread.Sleep(dispatcherFrequency);
                }

            }
            while (!IsQueueEmpty);

            logger.Write(LoggerLevel.Information, "Dispatcher queue is empty");
        }

        /// <summary>
        /// Dispatch queue is empty?
        /// </summary>
        public bool IsQueueEmpty
        {
            get
            {
                foreach (var item in groups)
                {
                    if (item.Value.ReceiverEvents.EventsCount != 0)
                        return false;
                }

                // generatorEvents and groupEvents are set by PrepareQueues and Initialize; this
                // throws if either has not run.
                if (generatorEvents.EventsCount != 0)
                    return false;

                if (groupEvents.EventsCount != 0)
                    return false;

                return true;
            }
        }

        /// <summary>
        /// Dispatch Garbage is empty?
        /// </summary>
        public bool IsGarbageEmpty
        {
            get
            {
                foreach (var item in groups)
                {
                    if (item.Value.ReceiverEvents.GarbageCount != 0)
                        return false;
                }
                return true;
            }
        }

        /// <summary>
        /// Send exit to all receivers and wait
        /// </summary>
        public void WaitForStop()
        {
            logger.Write(LoggerLevel.Information, "Dispatcher waiting receivers to end");

            // set to avoid read newer queue unpurpose
            Suspend = true;

            // wait the end of any thread before quit
            WaitEmptyTreadPool();
            logger.Write(LoggerLevel.Information, "Dispatcher PoolThreading receivers ended");

            bool allanswer;
            // wait continue receiver
            do
            {
                // wait one ? second
                Thread.Sleep(250);

                allanswer = true;
                foreach (var item in groups)
                {
                    if (!item.Value.ReceiverEvents.AllReceiversAvailable)
                    {
                        allanswer = false;
                        break;
                    }
                }
            } while (!allanswer);
            logger.Write(LoggerLevel.Information, "Dispatcher MonoThreading receivers ended");

            // send exit to all receivers
            foreach (var item in groups)
            {
                 // Terminate is sent only after all receivers are idle.
                 item.Value.TerminateReceivers();
            }
            logger.Write(LoggerLevel.Information, "Dispatcher Receivers terminated");
        }

        public void Dump()
        {
        }

        /// <summary>
        /// Dump Thread pool information
        /// </summary>
        public void DumpPoolTread()
        {
            int availableWorkerThreads, maxWorkerThreads, availableCompletionPortThreads, maxCompletionPortThreads;
            ThreadPool.GetMaxThreads(out maxWorkerThreads, out maxCompletionPortThreads);
            // The log shows available/maximum worker threads.
            ThreadPool.GetAvailableThreads(out availableWorkerThreads, out availableCompletionPortThreads);
            logger.Write(LoggerLevel.Information, "Dispatcher PoolThreading " + availableWorkerThreads.ToString() + "/" + maxWorkerThreads.ToString());
        }
        #endregion
        #region private

        /// <summary>
        /// Initialize all Generators
        /// </summary>
        /// <param name="gc">Generator Configuration content</param>
        private void InitializeGenerators(GeneratorsConfiguration gc)
        {
            GeneratorPoolEntry gpe;
            Type generatortype;
            IGenerator generator;
            GeneratorContext generatorcontext;

            foreach (GeneratorConfiguration genconfig in gc)
            {
                try
                {
                    // type instance by reflexion
                    generatortype = Type.GetType(genconfig.GeneratorType, true, true);
                    generator = (IGenerator)Activator.CreateInstance(generatortype);

                    // initialization
                    generatorcontext=new GeneratorContext(serviceContext.Name,genconfig.GeneratorName,genconfig.GeneratorSettings,logger,genconfig.EventPriority);
                    generator.Initialize(generatorcontext);

                    // add in the pool
                    gpe = new GeneratorPoolEntry();
                    gpe.Name = genconfig.GeneratorName;
                    gpe.Generator = generator;
                    gpe.Configuration = genconfig;
                    // Add throws on a duplicate generator name, and that is wrapped as well.
                    Add(gpe);
                }
                catch (Exception ex)
                {
                    throw new Exception("Error : unable to create and initialize Generator " + genconfig.GeneratorName + " of type " + genconfig.GeneratorType, ex);
                }
            }
        }

        /// <summary>
        /// Initialize all Receivers
        /// </summary>
        /// <param name="grps">Group Configuration content</param>
        private void InitializeReceivers(GroupsConfiguration grps)
        {
            // group queue
            groupEvents = new GlobalQueue<ReceiverEvent>(queueType.independantQueue, false, false, serviceContext.Name, CoreService.CounterName);

            int nbrReceiver;
            foreach (GroupConfiguration group in grps)
            {
                var mygroup = new GroupReceiver();
                mygroup.Name = group.GroupName;

                // subscribe must be defined
                if(!string.IsNullOrEmpty(group.Subscribe))
                {
                    // subscribe split into multiple one
                    string[] subscribelist=group.Subscribe.Split(',');
                    // Names are trimmed, so "a, b" subscribes to "a" and "b".
                    List<string> sublist=new List<string>();
                    foreach (string generator in subscribelist)
                    {
                        sublist.Add(generator.Trim());
                    }

                    // group context
                    GroupContext groupcontext = new DorsaNia.API.GroupContext(serviceContext,group.GroupName,group.SynchronizeReceiver,group.IgnorePriority,sublist);
                    Garbage garbage = new Garbage(logger,serviceContext.Name,CoreService.CounterName,group.GroupName);
                    // Independant uses independent queues on one thread. ReceiversLine is
                    // sequential on one thread. GeneratorLine is sequential on the thread pool.
                    if (group.SynchronizeReceiver == ReceiverSynchronization.Independant) // Independant receiver, mono thread
                        mygroup.ReceiverEvents = new ReceiverGlobalQueue(queueType.independantQueue, groupcontext.IgnorePriority, false, serviceContext.Name, CoreService.CounterName,false,garbage);
                    else if (group.SynchronizeReceiver == ReceiverSynchronization.ReceiversLine) // Sequential Receivers, monothread
                        mygroup.ReceiverEvents = new ReceiverGlobalQueue(queueType.sequentialQueue, groupcontext.IgnorePriority, true, serviceContext.Name, CoreService.CounterName, false, garbage);
                    else if (group.SynchronizeReceiver == ReceiverSynchronization.GeneratorLine) // Sequential Generators, using thread pool 
                        mygroup.ReceiverEvents = new ReceiverGlobalQueue(queueType.sequentialQueue, groupcontext.IgnorePriority, true, serviceContext.Name, CoreService.CounterName, true, garbage);
                    else // unknown type
                        throw new Exception("Error : unknown synchronizeReceiver option value : " + group.SynchronizeReceiver.ToString());

                    mygroup.GroupContext = groupcontext;

                    // add receivers in the group
                    nbrReceiver = 0;
                    foreach (ReceiverConfiguration receiverconfig in group)
                    {
                        try
                        {
                            // type instance by reflexion
                            Type receivertype = Type.GetType(receiverconfig.ReceiverType, true, true);
                            IReceiver receivertemp = (IReceiver)Activator.CreateInstance(receivertype);

                            // add in the receivers list
                            nbrReceiver++;
                            ReceiverPoolEntry newreceiver = new ReceiverPoolEntry(receiverconfig.ReceiverName, receiverconfig, nbrReceiver, logger,serviceContext, groupcontext);

                            mygroup.ReceiverEvents.Create(newreceiver);
                        }
                        catch (Exception ex)
                        {
                            throw new Exception("Error : unable to create Receiver " + receiverconfig.ReceiverName + " of type " + receiverconfig.ReceiverType, ex);
                        }
                    }

                    // A group with no receivers or no subscriptions is dropped and gets no group
                    // queue.
                    if(mygroup.ReceiverEvents.Count>0 && mygroup.GroupContext.GeneratorSubscriber.Count>0)
                    {
                        groups.Add(mygroup.Name, mygroup);
                        groupEvents.Create(mygroup.Name, "Group " + mygroup.Name);
                    }
                    else
                    {
                        logger.Write(LoggerLevel.Warning,"Group '"+mygroup.Name+"' was removed while either no receiver or no subscribtion");
                    }
                }
                else
                {
                    logger.Write(LoggerLevel.Warning,"Group '"+mygroup.Name+"' was removed while 'subscribe' is empty");
                }
            }
        }

        /// <summary>
        /// Dispatch event among generator and receiver queue, call by the worker timer
        /// </summary>
        private void DispatchGeneratorAndGroup()
        {
            LockedQueueNode<GeneratorEvent> gen;
            LockedQueueNode<ReceiverEvent> grp;

            // dispatch generator 
            foreach (var item in generators)
            {
                // generator to group
                gen = generatorEvents.Dequeue(item.Key);
                while (gen != null)
                {
                    // Each subscribing group gets its own ReceiverEvent and EventContext around
                    // the same generator event.
                    foreach (string g in generators[gen.Element.GeneratorName].GroupSubscribers)
                    {
                        // construction de l'evenement dans la queue
                        ReceiverEvent ev = new ReceiverEvent();

                        // copy generator event
                        ev.GeneratorEvent = gen.Element;

                        // creation de GroupContext
                        ev.EventContext = new EventContext(groups[g].GroupContext);

                        groupEvents.Enqueue(ev, gen.Element.Priority, g);
                    }

                    // next event
                    gen = generatorEvents.Dequeue(item.Key);
                }
            }
            // Counters are refreshed once after draining, not per event.
            generatorEvents.RefreshCounter();

            // dispatch group query
            foreach (var item in groups)
            {
                // group to receiver
                grp = groupEvents.Dequeue(item.Key);
                while (grp != null)
                {
                    // The priority comes from the original generator event.
                    item.Value.ReceiverEvents.Enqueue(grp.Element, grp.Element.GeneratorEvent.Priority);
                    grp = groupEvents.Dequeue(item.Key);
                }
                item.Value.ReceiverEvents.RefreshCounter();
            }

            // dump
            Dump();
        }

        /// <summary>
        /// Wait the end of any thread in the pool thread
        /// </summary>
        private void WaitEmptyTreadPool()
        {
            int maxWorkerThreads, maxCompletionPortThreads, availableWorkerThreads;
            ThreadPool.GetMaxThreads(out maxWorkerThreads, out maxCompletionPortThreads);
            
            do
            { // wait one ? second
                Thread.Sleep(250);

                int availableCompletionPortThreads;
                ThreadPool.GetAvailableThreads(out availableWorkerThreads, out availableCompletionPortThreads);

                DumpPoolTread();

                // Outside console mode the service control manager's stop request holds one pool
                // thread, so the count is raised by one. mono-service calls OnStop outside the pool.
                if (!serviceContext.UnderConsole && Type.GetType("Mono.Runtime") == null)
                    availableWorkerThreads++;
            }
            while (availableWorkerThreads != maxWorkerThreads);
        }

        private void Generator_NewEvent(object sender, GeneratorEvent e)
        {
            if (logger != null) logger.Write(LoggerLevel.Information, "Event generated " + e.ToString());
            // Generators may raise events from their own threads, so enqueuing is serialized
            // through forlock.
            lock (forlock)
            {
                generatorEvents.Enqueue(e, e.Priority, e.GeneratorName);
            }
        }
        #endregion
    }
}
