using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Diagnostics;
using System.ServiceProcess;
using System.Configuration;
using System.Threading;
using System.ServiceModel;
using DorsaNia.API;

namespace DorsaNia
{
    /// <summary>
    /// Core of the service
    /// Generates and runs events in its dispatcher
    /// </summary>
    public class CoreService : ServiceBase
    {
        #region variables
        /// <summary>
        /// the loggers may be registered BEFORE calling Initialize
        /// </summary>
        private LoggerAggregate loggerAggregate = new LoggerAggregate();

        /// <summary>
        /// The dispatcher
        /// </summary>
        private Dispatcher dispatcher;

        /// <summary>
        /// the thread running the service
        /// </summary>
        private Thread coreThread;

        /// <summary>
        /// the service context of the service
        /// </summary>
        private ServiceContext serviceContext;

        /// <summary>
        /// Flag to stop the service
        /// </summary>
        private ManualResetEvent stopServiceFlag;
        #endregion

        /// <summary>
        /// constructor
        /// </summary>
        public CoreService()
        {
            InitializeComponent();
            
            // Only pause/continue and stop requests are accepted from the service control manager;
            // power, session and shutdown notifications are not delivered to this service.
            CanPauseAndContinue = true;
            CanStop = true;
            CanHandlePowerEvent = false;
            CanHandleSessionChangeEvent = false;
            CanShutdown = false;

            stopServiceFlag = new ManualResetEvent(false);
        }

        /// <summary>
        /// the category of the logger
        /// </summary>
        public static string CounterName
        {
            get { return "Events"; }
        }

        /// <summary>
        /// initialization of the service, must be call BEFORE any call to the service (except on ConsoleRegister)
        /// </summary>
        public void Initialize(bool underConsole)
        {
            try
            {
                // Configuration is looked up by ServiceName, which InitializeComponent sets to
                // "Service1" unless it is changed before this call.
                ServiceConfiguration serviceConfiguration = Configuration.GetServiceConfiguration(ServiceName);
                if (serviceConfiguration == null)
                    throw new ArgumentNullException("CoreService : Error unable to find configuration of service '" + ServiceName + "'");

                // instantiation and initialization of the dispatcher
                serviceContext = new ServiceContext(ServiceName, serviceConfiguration.TimeoutOnStop,
                        serviceConfiguration.EmptyQueueOnStop, serviceConfiguration.DispatcherFrequency,
                        underConsole);

                // Loggers are built before the dispatcher so that the dispatcher's own
                // initialization can already be logged.
                foreach (LoggerConfiguration loggerConfiguration in serviceConfiguration.Loggers)
                {
                    try
                    {
                        // With throwOnError true an unknown type name throws instead of returning
                        // null, and the name match ignores case.
                        Type t = Type.GetType(loggerConfiguration.LoggerType, true, true);
                        ILogger logger = (ILogger)Activator.CreateInstance(t);
                        LoggerContext loggerContext = new LoggerContext(serviceContext, loggerConfiguration.LoggerName, loggerConfiguration.LoggerSettings);
                        logger.Initialize(loggerContext);
                        loggerAggregate.Add(logger);
                    }
                    catch(Exception e)
                    {
                        // One failing logger aborts the whole initialization; loggers added before
                        // it stay in the aggregate.
                        throw new Exception("CoreService : Error unable to create and initialize Logger " + loggerConfiguration.LoggerName + " of type " + loggerConfiguration.LoggerType, e);
                    }
                }

                loggerAggregate.Write(LoggerLevel.Information, "Service " + ServiceName + " initializing", LoggerEvent.ServiceService_Initialize);

                // Every queue opens a counter of the category named after the service.
                if (!PerformanceCounterCategory.Exists(ServiceName))
                {
                    CounterCreationDataCollection counters = new CounterCreationDataCollection();
                    counters.Add(new CounterCreationData(CounterName, "Events waiting in a queue", PerformanceCounterType.NumberOfItems32));
                    PerformanceCounterCategory.Create(ServiceName, "Queues of service " + ServiceName, PerformanceCounterCategoryType.MultiInstance, counters);
                }
                dispatcher = new Dispatcher(serviceContext, loggerAggregate);
                dispatcher.Initialize(serviceConfiguration.Generators, serviceConfiguration.Groups);

                dispatcher.PrepareQueues();
            }
            catch (Exception e)
            {
                // This is logged through whatever loggers were added so far, including any added
                // by ConsoleRegister.
                loggerAggregate.Write(LoggerLevel.Error, "Error on service initialization", e);
                throw e;
            }

            loggerAggregate.Write(LoggerLevel.Information, "Service " + ServiceName + " initialized", LoggerEvent.ServiceService_Initialized);
            
        }

        /// <summary>
        /// Register a logger to the service (for logging purpose) to be call BEFORE ConsoleStart
        /// </summary>
        public void ConsoleRegister(ILogger l)
        {
            loggerAggregate.Add(l);
        }

        /// <summary>
        /// Start the service under a console
        /// </summary>
        /// <param name="args"></param>
        public void ConsoleStart( string[] args)
        {
            this.OnStart(args);
        }

        /// <summary>
        /// Stop the service
        /// </summary>
        public void ConsoleStop()
        {
            InternalStop();
        }
        #region events handler

        /// <summary>
        /// OnStart event handler, runs MainCore in the coreThread
        /// </summary>
        protected override void OnStart(string[] args)
        {
            coreThread = new Thread(new ThreadStart(MainCore));
            coreThread.Name = ServiceName;
            coreThread.Start();
        }

        /// <summary>
        /// OnPause event handler, stop dispatching events
        /// </summary>
        protected override void OnPause()
        {
            base.OnPause();

            // Only dispatching is suspended here; generator threads keep running.
            dispatcher.Suspend = true;
        }

        /// <summary>
        /// OnContinue event handler, launch dispatching events
        /// </summary>
        protected override void OnContinue()
        {
            base.OnContinue();
            
            dispatcher.Suspend = false;
        }

        /// <summary>
        /// main loop of the service, runned in the coreThread
        /// </summary>
        protected void MainCore()
        {
            // Receivers are initialized before any generator starts, so events are never produced
            // with no receiver set up.
            dispatcher.InitializeReceivers();

            //start generators
            foreach (KeyValuePair<string, GeneratorPoolEntry> genera in dispatcher.Generators)
            {
                // A thread can be started only once, so running MainCore twice on the same entries
                // throws ThreadStateException.
                genera.Value.Thread.Start();
            }

            loggerAggregate.Write(LoggerLevel.Information, "Service " + ServiceName + " started", LoggerEvent.ServiceService_Start);

            //dispatch
            try
            {
                Boolean stopSignaled = false;
                // The body runs at least once, so one dispatch pass always happens even if stop
                // was already signaled.
                while (!stopSignaled)
                {
                    loggerAggregate.Write(LoggerLevel.Debug, "CoreService : Dispatch events");
                    dispatcher.Dispatch();
                    dispatcher.LaunchReceivers();
                    dispatcher.EmptyGarbage();

                    try
                    {
                        // The wait also serves as the pause between passes: it returns true as
                        // soon as InternalStop sets the flag, otherwise false after one
                        // DispatcherFrequency period.
                        if (stopServiceFlag.WaitOne(serviceContext.DispatcherFrequency))
                        {
                            loggerAggregate.Write(LoggerLevel.Debug, "CoreService : Signaled to stop");
                            stopSignaled = true;
                        }
                    }
                    catch (Exception e)
                    {
                        // A failing wait ends the loop, and the normal shutdown steps below still
                        // run.
                        loggerAggregate.Write(LoggerLevel.Error, "CoreService : Error while waiting for signal to stop ==> Shutdown the service", e);
                        stopSignaled = true;
                    }
                }
            }
            catch (Exception e)
            {
                // Errors thrown by a dispatch pass are logged here and also fall through to the
                // shutdown steps.
                loggerAggregate.Write(LoggerLevel.Error, "CoreService : Error while dispatching", e);
            }

            // Generators are stopped first so that no new events arrive while the queues are
            // drained.
            SignalGeneratorToStop();
            WaitGeneratorForStop();

            if (serviceContext.EmptyQueueOnStop)
                dispatcher.WaitQueueEmpty(serviceContext.DispatcherFrequency);

            // Dispatching is suspended only after the optional drain, because the drain depends on
            // dispatching continuing.
            dispatcher.Suspend = true;
            
            dispatcher.WaitForStop();
            dispatcher.WaitGarbageEmpty(serviceContext.DispatcherFrequency);

            // The events that have ended are finalized before the service is reported stopped
            // (MSMQEvent commits its transaction in its finalizer); Mono does not finalize them
            // when a service stops.
            GC.Collect();
            GC.WaitForPendingFinalizers();

            // The loop was the only code waiting on the flag; InternalStop ignores it once closed.
            stopServiceFlag.Close();

            loggerAggregate.Write(LoggerLevel.Information, "Service " + ServiceName + " stopped", LoggerEvent.ServiceService_Stop);
        }

        /// <summary>
        /// signal the generators to stop
        /// </summary>
        protected void SignalGeneratorToStop()
        {
            //signal the generator to stop
            foreach (KeyValuePair<string, GeneratorPoolEntry> genera in dispatcher.Generators)
            {
                try
                {
                    genera.Value.Generator.Stop();
                }
                catch (Exception e)
                {
                    loggerAggregate.Write(LoggerLevel.Error, "CoreService : Error when stopping generator " + genera.Value.Name + " on service " + ServiceName, e);
                }

                // Interrupt wakes a generator thread blocked in Sleep, Wait or Join by raising
                // ThreadInterruptedException in it.
                if (genera.Value.Configuration.UseInterrupt)
                {
                    //in all cases, call interrupt just in case
                    if (genera.Value.Thread.IsAlive)
                        genera.Value.Thread.Interrupt();
                }
            }
        }

        /// <summary>
        /// wait for all generators to stop normally
        /// kill generator thread if they don't look to stop :( 
        /// and dispose the generators
        /// </summary>
        protected void WaitGeneratorForStop()
        {
            //wait for the generator to stop
            bool allStopped;
            // This polls every 500 ms until all generator threads have ended or TimeoutOnStop
            // seconds have passed. With a timeout of 10 seconds, it polls about 20 times at most,
            // and it always sleeps at least once.
            DateTime debutTimeOut = DateTime.Now;
            do
            {
                allStopped = true;
                Thread.Sleep(500);
                foreach (KeyValuePair<string, GeneratorPoolEntry> genera in dispatcher.Generators)
                {
                    if (genera.Value.Thread.IsAlive)
                    {
                        allStopped = false;
                        break;
                    }
                }

            } while (!allStopped && debutTimeOut.AddSeconds(serviceContext.TimeoutOnStop) > DateTime.Now);

            foreach (KeyValuePair<string, GeneratorPoolEntry> genera in dispatcher.Generators)
            {
                if (genera.Value.Thread.IsAlive)
                {
                    loggerAggregate.Write(LoggerLevel.Error, "CoreService : Generator was kill : " + genera.Value.Thread.Name);

                    // Any failure to abort is ignored so that the remaining generators are still
                    // checked and disposed.
                    try { genera.Value.Thread.Abort(); }
                    catch {  }
                }
                else
                    loggerAggregate.Write(LoggerLevel.Debug, "CoreService : Generator has stop : " + genera.Value.Thread.Name);

                //dispose
                IDisposable disposable = genera.Value.Generator as IDisposable;
                // Disposal happens only after the thread has ended or been aborted.
                if (disposable != null)
                    disposable.Dispose();
            }
        }

        /// <summary>
        /// Stop the service
        /// </summary>
        protected override void OnStop()
        {
            InternalStop();
        }

        /// <summary>
        /// Common stop routine
        /// </summary>
        protected void InternalStop()
        {
            loggerAggregate.Write(LoggerLevel.Information, "Service " + ServiceName + " stopping", LoggerEvent.ServiceService_Stoppping);
            // Setting the flag wakes the wait in MainCore at once instead of after a full period.
            // MainCore closes the flag when it ends, whatever ended it: the service has then
            // stopped already.
            try { stopServiceFlag.Set(); }
            catch (ObjectDisposedException) { }
            
            // Under a console there is no service control manager, so the method returns without
            // waiting.
            if (!serviceContext.UnderConsole)
            {
                DateTime debutTimeOut = DateTime.Now;
                do 
                {
                    // Asking for one more second each second keeps the service control manager
                    // from timing out the stop. A 30 second TimeoutOnStop allows about 30
                    // requests. mono-service does not implement it: the loop then only waits.
                    try { RequestAdditionalTime(1000); }
                    catch (NotImplementedException) { }
                    Thread.Sleep(1000);
                    if (!this.IsRunning)
                        return;

                } while (this.IsRunning && debutTimeOut.AddSeconds(serviceContext.TimeoutOnStop) > DateTime.Now);
            }
        }

        /// <summary>
        /// tell if the service is running or not
        /// </summary>
        public bool IsRunning 
        {
            get
            {
                // This reflects only whether the MainCore thread is still alive.
                if (coreThread.IsAlive)
                    return true;
                return false;
            }
        }
        #endregion
        #region component designer
        
        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }
        
        private System.ComponentModel.IContainer components;
        /// <summary>
        /// component designer
        /// </summary>
        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
            this.ServiceName = "Service1";
        }
        #endregion
    }
}
