/*
 * Tests the dispatcher and its queues, both inside the test process and through whole service runs
 * started as processes by ServiceRun. Service configurations are built as XML strings by the
 * Generator and Receiver helpers, which point at the test ListGenerator and RecordReceiver types
 * and at one record file. The tests then read that file's lines, such as "start R e1", "end R e1"
 * or "terminate G e1 EndSequence", to check order and ending codes. In-process tests go through
 * Start, which runs each named generator to completion before one Dispatch call, and then drive
 * further passes with RunPasses until enough terminate lines are recorded. Each test instance has
 * its own temporary folder, created in the constructor and deleted with its contents in Dispose.
 */
using System;
using System.Collections.Generic;
using System.Configuration;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Threading;
using DorsaNia.API;
using Xunit;

namespace DorsaNia.Tests
{
    /// <summary>
    /// xUnit builds one instance per test, so every test gets a fresh folder and an empty record
    /// file.
    /// </summary>
    public class DispatcherTests : IDisposable
    {
        /// <summary>
        /// Assembly-qualified type names, placed in the type attribute of generator and add
        /// elements so the loader can find the test components.
        /// </summary>
        private const string Gen = "DorsaNia.Tests.ListGenerator, DorsaNia.Tests";
        private const string Rcv = "DorsaNia.Tests.RecordReceiver, DorsaNia.Tests";
        /// <summary>
        /// The GUID in "N" format (32 hex digits, no dashes) keeps the folders of parallel or
        /// repeated runs apart.
        /// </summary>
        private string folder = Path.Combine(Path.GetTempPath(), "DorsaNia-" + Guid.NewGuid().ToString("N"));

        public DispatcherTests()
        {
            Directory.CreateDirectory(folder);
        }

        public void Dispose()
        {
            // Recursive delete also removes record.txt and anything else the test wrote into the
            // folder.
            Directory.Delete(folder, true);
        }

        private string RecordFile
        {
            get { return Path.Combine(folder, "record.txt"); }
        }

        /// <summary>
        /// Builds one generator element with the events list and the target file as settings. The
        /// values are pasted in without XML escaping, so they must not hold quotes, '&lt;' or
        /// '&amp;'. Each event may carry a priority after a colon, as in "l1:Lowest" in the
        /// priority test.
        /// </summary>
        private string Generator(string name, string events, string file)
        {
            return "<generator name=\"" + name + "\" type=\"" + Gen + "\"><settings><setting key=\"events\" value=\"" + events
                + "\"/><setting key=\"file\" value=\"" + file + "\"/></settings></generator>";
        }

        /// <summary>
        /// Builds one receiver add element. The delay and stopOn settings are always written, with
        /// 0 and an empty string when the caller gives none.
        /// </summary>
        private string Receiver(string name, string file, int delay = 0, string stopOn = "")
        {
            return "<add name=\"" + name + "\" type=\"" + Rcv + "\"><settings><setting key=\"file\" value=\"" + file
                + "\"/><setting key=\"delay\" value=\"" + delay + "\"/><setting key=\"stopOn\" value=\"" + stopOn + "\"/></settings></add>";
        }

        /// <summary>
        /// The dispatcher of the configuration text's service, fed by its generators in turn: each
        /// one raises its events, then a dispatch pass takes them to the groups.
        /// </summary>
        private Dispatcher Start(string service, params string[] generators)
        {
            // The service element is wrapped into a full configuration by Config, loaded by its
            // name "Test", and turned into a dispatcher.
            Dispatcher dispatcher = TestService.CreateDispatcher(TestService.LoadService(TestService.Config(service), "Test"));
            foreach (string generator in generators)
            {
                // Start followed by Join makes each generator finish raising all its events before
                // the pass, so the events of a later generator reach the groups in a later pass;
                // the priority test relies on this order.
                dispatcher.Generators[generator].Thread.Start();
                dispatcher.Generators[generator].Thread.Join();
                dispatcher.Dispatch();
            }
            return dispatcher;
        }

        /// <summary>
        /// Returns the position of an exact line. When the line is absent, the test fails with the
        /// whole record in the message, so order comparisons never run on -1.
        /// </summary>
        private static int Index(string[] lines, string line)
        {
            int index = Array.IndexOf(lines, line);
            Assert.True(index >= 0, "missing '" + line + "' in:\n" + string.Join("\n", lines));
            return index;
        }

        [Fact]
        public void ShippedDemoServiceRunsAndStops()
        {
            // Runs the Demo service of the shipped App.config.
            using (ServiceRun run = new ServiceRun(File.ReadAllText(TestService.RepositoryFile("DorsaNia/App.config")), "Demo"))
            {
                // Waits for two lines saying the Plug receiver stopped an event, so at least two
                // events went all the way through before the stop.
                TestService.WaitFor(() => run.Lines("Demo.log").Count(l => l.Contains("PlugReceiver Plug stop an event")) >= 2, 90, "two events run");
                run.Stop();

                string[] lines = run.Lines("Demo.txt");
                // Demo.txt is checked only after Stop: it must open with "start", hold at least
                // two "Pulse Demo" lines and close with "end".
                Assert.EndsWith("start", lines.First());
                Assert.True(lines.Count(l => l.EndsWith("Pulse Demo")) >= 2, string.Join("\n", lines));
                Assert.EndsWith("end", lines.Last());
                Assert.EndsWith("Service Demo stopped", run.Lines("Demo.log").Last());
            }
        }

        [Fact]
        public void UnknownServiceNameEndsInErrorAndHelp()
        {
            // The name "Nope" matches no service, so the process ends by itself; the test waits
            // for its exit instead of stopping it.
            using (ServiceRun run = new ServiceRun(File.ReadAllText(TestService.RepositoryFile("DorsaNia/App.config")), "Nope"))
            {
                run.WaitForExit();
                Assert.Contains("CoreService : Error unable to find configuration of service 'Nope'", run.Output);
                Assert.Contains("DorsaNia -Help", run.Output);
            }
        }

        [Fact]
        public void StopFlushesQueuedEventsAndTerminatesReceivers()
        {
            // A receiver delay of 3000 makes R slow, so while it works on s1 the later events are
            // still queued when the stop comes.
            string service = "<service name=\"Test\" dispatcherFrequency=\"100\"><generators>" + Generator("List", "s1,s2,s3,s4", "record.txt")
                + "</generators><groups><group name=\"Slow\" subscribe=\"List\">" + Receiver("R", "record.txt", 3000) + "</group></groups></service>";
            using (ServiceRun run = new ServiceRun(TestService.Config(service), "Test"))
            {
                TestService.WaitFor(() => run.Lines("record.txt").Contains("start R s1"), 90, "the first event");
                run.Stop();

                string[] lines = run.Lines("record.txt");
                foreach (string data in new[] { "s1", "s2", "s3", "s4" })
                {
                    // An event R started must end with EndSequence, and one it never started must
                    // be cut by the stop with StopService. Either way each event is terminated
                    // exactly once.
                    string code = lines.Contains("start R " + data) ? "EndSequence" : "StopService";
                    Assert.Single(lines, "terminate Slow " + data + " " + code);
                }
                // The assertion requires that the last event, s4, is always one cut by the stop.
                Assert.Contains("terminate Slow s4 StopService", lines);
                Assert.Contains("terminated R", lines);
            }
        }

        [Fact]
        public void StopEndsAGeneratorThatHangsAfterTimeoutOnStopSeconds()
        {
            // The FileLogger writes Test.log, where the test looks for the start line.
            // StuckGenerator together with timeoutOnStop 5 tests that the stop gives up waiting on
            // a generator.
            string service = "<service name=\"Test\" timeoutOnStop=\"5\"><loggers><logger name=\"L\" type=\"DorsaNia.Components.FileLogger, DorsaNia.Components\">"
                + "<settings><setting key=\"filenameFormat\" value=\"Test.log\"/></settings></logger></loggers><generators><generator name=\"Stuck\" type=\"DorsaNia.Tests.StuckGenerator, DorsaNia.Tests\"/>"
                + "</generators><groups><group name=\"G\" subscribe=\"Stuck\">" + Receiver("R", "record.txt") + "</group></groups></service>";
            using (ServiceRun run = new ServiceRun(TestService.Config(service), "Test"))
            {
                TestService.WaitFor(() => run.Lines("Test.log").Any(l => l.EndsWith("Service Test started")), 90, "the start");
                Stopwatch watch = Stopwatch.StartNew();
                run.Stop();
                // A stop that waited on the stuck generator without end would fail this bound of
                // 30; the timeout of 5 stays well below it.
                Assert.True(watch.Elapsed.TotalSeconds < 30, "stopped in " + watch.Elapsed);
            }
        }

        [Fact]
        public void HigherPriorityRunsFirstUnlessIgnored()
        {
            // h1 reaches the groups in a later pass than l1 and l2
            Dispatcher dispatcher = Start("<service name=\"Test\"><generators>" + Generator("Low", "l1:Lowest,l2:Lowest", RecordFile) + Generator("High", "h1:Highest", RecordFile)
                + "</generators><groups><group name=\"ByPriority\" subscribe=\"Low,High\">" + Receiver("P", RecordFile)
                + "</group><group name=\"ByArrival\" subscribe=\"Low,High\" ignorePriority=\"true\">" + Receiver("A", RecordFile) + "</group></groups></service>", "Low", "High");
            // Six terminate lines: three events times two groups.
            TestService.RunPasses(dispatcher, () => Record.Read(RecordFile).Count(l => l.StartsWith("terminate")) == 6);

            string[] lines = Record.Read(RecordFile);
            // Substring(8) drops the 8 characters "start P " to leave the event data. ByPriority
            // must start h1 first even though h1 arrived in the later pass, while ByArrival, with
            // ignorePriority, keeps the order l1, l2, h1.
            Assert.Equal(new[] { "h1", "l1", "l2" }, lines.Where(l => l.StartsWith("start P")).Select(l => l.Substring(8)));
            Assert.Equal(new[] { "l1", "l2", "h1" }, lines.Where(l => l.StartsWith("start A")).Select(l => l.Substring(8)));
        }

        [Fact]
        public void SequentialGroupsRunInOrderAndStopSequence()
        {
            // Both groups have a delayed first receiver set to stop on e2, one group in
            // ReceiversLine mode and the other in GeneratorLine mode.
            Dispatcher dispatcher = Start("<service name=\"Test\"><generators>" + Generator("List", "e1,e2,e3", RecordFile) + "</generators><groups>"
                + "<group name=\"Line\" subscribe=\"List\" synchronizeReceiver=\"ReceiversLine\">" + Receiver("L1", RecordFile, 200, "e2") + Receiver("L2", RecordFile) + "</group>"
                + "<group name=\"Pool\" subscribe=\"List\" synchronizeReceiver=\"GeneratorLine\">" + Receiver("P1", RecordFile, 200, "e2") + Receiver("P2", RecordFile) + "</group>"
                + "</groups></service>", "List");
            TestService.RunPasses(dispatcher, () => Record.Read(RecordFile).Count(l => l.StartsWith("terminate")) == 6);

            string[] lines = Record.Read(RecordFile);
            foreach (string group in new[] { "Line", "Pool" })
            {
                // group[0] is 'L' or 'P', so first and second become L1 and L2 or P1 and P2,
                // matching the receiver names.
                string first = group[0] + "1", second = group[0] + "2";
                // Within one event, the second receiver may start only after the first has ended.
                Assert.True(Index(lines, "end " + first + " e1") < Index(lines, "start " + second + " e1"));
                Assert.True(Index(lines, "end " + first + " e3") < Index(lines, "start " + second + " e3"));
                // On e2 the first receiver stops the sequence: the second receiver never starts
                // e2, and the event ends with StopSequence while e1 and e3 end with EndSequence.
                Assert.DoesNotContain("start " + second + " e2", lines);
                Assert.Contains("terminate " + group + " e1 EndSequence", lines);
                Assert.Contains("terminate " + group + " e2 StopSequence", lines);
                Assert.Contains("terminate " + group + " e3 EndSequence", lines);
            }
        }

        [Fact]
        public void IndependantEventEndsOnceAfterEveryReceiver()
        {
            Dispatcher dispatcher = Start("<service name=\"Test\"><generators>" + Generator("List", "e1,e2", RecordFile)
                + "</generators><groups><group name=\"All\" subscribe=\"List\">" + Receiver("Slow", RecordFile, 500) + Receiver("Fast", RecordFile) + "</group></groups></service>", "List");
            // Two terminate lines, one per event: an Independant group ends each event once, not
            // once per receiver.
            TestService.RunPasses(dispatcher, () => Record.Read(RecordFile).Count(l => l.StartsWith("terminate")) == 2);

            string[] lines = Record.Read(RecordFile);
            foreach (string data in new[] { "e1", "e2" })
            {
                int end = Index(lines, "terminate All " + data + " EndSequence");
                // The single terminate line must come after the end lines of both receivers, so
                // the event waits for the slower one, whose delay is 500.
                Assert.True(Index(lines, "end Slow " + data) < end && Index(lines, "end Fast " + data) < end);
            }
        }

        [Fact]
        public void SynchronizedGeneratorsReachTheirOwnSubscribers()
        {
            // synchronizeGenerator is set on the generators element, and each group subscribes to
            // one generator only.
            Dispatcher dispatcher = Start("<service name=\"Test\"><generators synchronizeGenerator=\"true\">" + Generator("GA", "a1,a2", RecordFile) + Generator("GB", "b1,b2", RecordFile)
                + "</generators><groups><group name=\"A\" subscribe=\"GA\">" + Receiver("RA", RecordFile) + "</group><group name=\"B\" subscribe=\"GB\">" + Receiver("RB", RecordFile)
                + "</group></groups></service>", "GA", "GB");
            TestService.RunPasses(dispatcher, () => Record.Read(RecordFile).Count(l => l.StartsWith("terminate")) == 4);

            // The lines are sorted, so only membership is checked, not order: each receiver must
            // get exactly its own generator's two events.
            string[] starts = Record.Read(RecordFile).Where(l => l.StartsWith("start")).OrderBy(l => l).ToArray();
            Assert.Equal(new[] { "start RA a1", "start RA a2", "start RB b1", "start RB b2" }, starts);
        }

        [Fact]
        public void SequentialQueueKeepsItsOrderOfCreationAfterARemoval()
        {
            // Start on a service with no generators only loads a service named "Test" and builds
            // its dispatcher; the queue below uses the same service name.
            Start("<service name=\"Test\"/>");
            GlobalQueue<string> queue = new GlobalQueue<string>(queueType.sequentialQueue, true, false, "Test", CoreService.CounterName);
            foreach (string name in new[] { "a", "b", "c" })
                queue.Create(name, name);
            // After b is removed, d is created last, so the stages left are a, c and d.
            queue.Remove("b");
            queue.Create("d", "d");
            queue.Enqueue("x", EventPriority.Normal);

            List<string> stages = new List<string>();
            string stage;
            // Collects stage names until Dequeue returns null. The expected order is the order of
            // creation, with b gone and d at the end.
            while (queue.Dequeue(out stage) != null)
                stages.Add(stage);
            Assert.Equal(new[] { "a", "c", "d" }, stages);
        }

        [Fact]
        public void ReceiverRunUnlocksTheNodeItRanThoughAnotherIsRegisteredMeanwhile()
        {
            // R, with a delay of 500, is taken from a loaded configuration. The contexts are built
            // by hand so the launcher runs outside any dispatcher.
            ServiceConfiguration service = TestService.LoadService(TestService.Config("<service name=\"Test\"><groups><group name=\"G\" subscribe=\"X\">"
                + Receiver("R", RecordFile, 500) + "</group></groups></service>"), "Test");
            ServiceContext sc = new ServiceContext("Test", 0, false, 0, false);
            GroupContext gc = new GroupContext(sc, "G", ReceiverSynchronization.Independant, false, new List<string> { "X" });
            ReceiverPoolEntry entry = new ReceiverPoolEntry("R", service.Groups.Cast<GroupConfiguration>().First().Cast<ReceiverConfiguration>().First(), 1, new LoggerAggregate(), sc, gc);
            entry.Initialize();
            ReceiverLauncher launcher = new ReceiverLauncher(entry, new LoggerAggregate());
            // Each node starts locked and wraps a TestEvent whose data is recorded to RecordFile.
            Func<string, LockedQueueNode<ReceiverEvent>> node = data => new LockedQueueNode<ReceiverEvent>(new ReceiverEvent
            { GeneratorEvent = new TestEvent("Test", "X", EventPriority.Normal, data, RecordFile), EventContext = new EventContext(gc) }) { Locked = true };
            LockedQueueNode<ReceiverEvent> first = node("e1"), second = node("e2");

            // first is registered and run on its own thread. Once R has recorded "start R e1",
            // second is registered while the run is still inside e1's delay.
            launcher.RegisterNewEvent(first);
            Thread run = new Thread(() => launcher.RunPoolThreading(null));
            run.Start();
            TestService.WaitFor(() => Record.Read(RecordFile).Contains("start R e1"), 10, "the run");
            launcher.RegisterNewEvent(second);
            run.Join();

            // The run must unlock the node it ran, first, and not the node registered last, which
            // stays locked.
            Assert.False(first.Locked);
            Assert.True(second.Locked);
        }

        [Fact]
        public void LockedHeadHoldsItsQueue()
        {
            LockedQueue<string> queue = new LockedQueue<string>();
            LockedQueueNode<string> head = new LockedQueueNode<string>("a");
            head.Locked = true;
            queue.Enqueue(head);
            queue.Enqueue("b");

            // A locked head holds back the whole queue: Dequeue gives null even though b is
            // waiting behind it.
            Assert.Null(queue.Dequeue());
            head.Locked = false;
            // Once the head is unlocked, it comes out first and b follows.
            Assert.Same(head, queue.Dequeue());
            Assert.Equal("b", queue.Dequeue().Element);
        }

        [Fact]
        public void UnknownSynchronizeReceiverIsRefused()
        {
            string config = TestService.Config("<service name=\"Test\"><groups><group name=\"G\" synchronizeReceiver=\"Sequential\"/></groups></service>");
            // The test requires loading to throw for the synchronizeReceiver value "Sequential".
            Assert.Throws<ConfigurationErrorsException>(() => TestService.LoadService(config, "Test"));
        }
    }
}
