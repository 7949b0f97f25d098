/*
 * Exercises the DorsaNia.Components plug-ins: generators, pulse calculators, file splitters,
 * receivers, loggers and the SetManualEvent program. Each plug-in is created by reflection from
 * its type name and initialised with a context built from a settings string in which "{dir}"
 * becomes a temporary folder made for this test class instance and removed in Dispose. Generators
 * run through RunningGenerator, which starts Run on a background thread, queues every NewEvent
 * with the milliseconds elapsed, and lets the test take events in order with a timeout; disposing
 * it calls Stop and joins the thread. Logged text is checked through the shared RecordingLogger.
 */
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Threading;
using DorsaNia.API;
using DorsaNia.Components;
using Xunit;

namespace DorsaNia.Tests
{
    /// <summary>
    /// xUnit builds a new instance for each test and disposes it afterwards, so every test gets its
    /// own folder and its own log.
    /// </summary>
    public class ComponentsTests : IDisposable
    {
        /// <summary>A generator run on its own thread, as the dispatcher runs it; its events are kept with their time.</summary>
        class RunningGenerator : IDisposable
        {
            readonly IGenerator generator;
            readonly Thread thread;
            /// <summary>
            /// A BlockingCollection because the NewEvent handler adds events while the test thread
            /// takes them; TryTake blocks until one arrives or its timeout passes.
            /// </summary>
            public readonly BlockingCollection<Tuple<GeneratorEvent, long>> Events = new BlockingCollection<Tuple<GeneratorEvent, long>>();
            /// <summary>
            /// Started with the object, so event times count from construction, before the thread
            /// starts.
            /// </summary>
            readonly Stopwatch clock = Stopwatch.StartNew();

            public RunningGenerator(IGenerator g, RecordingLogger log)
            {
                generator = g;
                // Subscribed before the thread starts, so no event Run raises is missed; each is
                // stored with the clock reading taken when the handler runs.
                g.NewEvent += (s, e) => Events.Add(Tuple.Create(e, clock.ElapsedMilliseconds));
                // Background, so a Run that never returns cannot keep the test process alive.
                thread = new Thread(g.Run) { IsBackground = true };
                thread.Start();
                // Watchers listen only once Run has begun.
                TestService.WaitFor(() => log.Has(" started"), 10, "the generator's start");
                // The start message alone is waited for; the 300 ms pause gives extra margin
                // before a test writes files or measures delays.
                Thread.Sleep(300);
            }

            /// <summary>Next event and its time in ms since the start.</summary>
            public GeneratorEvent Next(out long at, int timeout = 10000)
            {
                Tuple<GeneratorEvent, long> t;
                // Fails the test, with the timeout in the message, when no event is queued in
                // time; otherwise hands back the event and its time.
                Assert.True(Events.TryTake(out t, timeout), "no event within " + timeout + " ms");
                at = t.Item2;
                return t.Item1;
            }

            /// <summary>
            /// Same as above with the default 10 s timeout, for tests that ignore the time.
            /// </summary>
            public GeneratorEvent Next() { long at; return Next(out at); }

            public void Dispose()
            {
                // Stop must make Run return; the join allows 10 s and fails the test otherwise.
                // The PulseGenerator test relies on this having happened before it checks the stop
                // message.
                generator.Stop();
                Assert.True(thread.Join(10000), "Run did not end after Stop");
            }
        }

        /// <summary>
        /// Format "N" gives the GUID as 32 digits with no hyphens, so each instance gets a distinct
        /// folder name under the temp folder.
        /// </summary>
        readonly string dir = Path.Combine(Path.GetTempPath(), "dorsania-tests-" + Guid.NewGuid().ToString("N"));
        readonly RecordingLogger log = new RecordingLogger();

        public ComponentsTests() { Directory.CreateDirectory(dir); }
        /// <summary>
        /// Any error from the recursive delete is swallowed, so cleanup cannot fail a test that
        /// passed.
        /// </summary>
        public void Dispose() { try { Directory.Delete(dir, true); } catch { } }


        /// <summary>Loads a plug-in by its type name, as the service does.</summary>
        static object Load(string type)
        {
            // Builds the assembly-qualified name, e.g. "FileLogger" becomes
            // "DorsaNia.Components.FileLogger, DorsaNia.Components"; throwOnError makes an unknown
            // name throw instead of returning null, and case is ignored.
            return Activator.CreateInstance(Type.GetType("DorsaNia.Components." + type + ", DorsaNia.Components", true, true));
        }

        GeneratorContext Gen(string settings, string name = "gen")
        {
            // The generator's name defaults to "gen", the name the group built in Rec lists; tests
            // pass other names where receiver formats use GeneratorName, as in the FileReceiver
            // and LaunchTaskReceiver tests.
            return new GeneratorContext("svc", name, new TestSettings(settings.Replace("{dir}", dir)), log, EventPriority.Normal);
        }

        ReceiverContext Rec(string settings)
        {
            // Receiver contexts sit under service "svc" and group "grp", which lists the generator
            // "gen"; the receiver itself is named "rcv", the value ReceiverContext.Name gives in
            // the FileReceiver lines.
            ServiceContext sc = new ServiceContext("svc", 0, false, 0, false);
            GroupContext gc = new GroupContext(sc, "grp", ReceiverSynchronization.Independant, false, new List<string> { "gen" });
            return new ReceiverContext(sc, gc, "rcv", 0, ReceiverThreading.MonoThread, new TestSettings(settings.Replace("{dir}", dir)), log);
        }

        LoggerContext Log(string settings)
        {
            // Loggers get a context of their own named "log" under the same service name.
            return new LoggerContext(new ServiceContext("svc", 0, false, 0, false), "log", new TestSettings(settings.Replace("{dir}", dir)));
        }

        RunningGenerator Start(string type, string settings)
        {
            // Initialize runs on the test thread before RunningGenerator starts Run, so a bad
            // setting throws here rather than on the background thread.
            IGenerator g = (IGenerator)Load(type);
            g.Initialize(Gen(settings));
            return new RunningGenerator(g, log);
        }

        /// <summary>Writes a file beside the watched folder, then moves it in whole.</summary>
        string Drop(string name, string content)
        {
            // The content is written under a fresh GUID name in the temp folder, which also holds
            // dir, so the move is a rename and the watched folder sees the finished file appear
            // rather than a file still being written.
            string temp = Path.Combine(Path.GetTempPath(), Guid.NewGuid().ToString("N"));
            File.WriteAllText(temp, content);
            string path = Path.Combine(dir, name);
            File.Move(temp, path);
            return path;
        }

        /// <summary>An event in short: fields "name=value" or "value" joined by '|', records by '+', events by '~'.</summary>
        static string Show(GeneratorEvent e)
        {
            XMLEvent x = e as XMLEvent;
            // XML events show their node's markup.
            if (x != null) return x.Node.OuterXml;
            // Any other event is cast to RecordEvent, so another kind throws here. Example:
            // records [a, k=1] and [b], the first field unnamed, show as "a|k=1+b".
            return string.Join("+", ((RecordEvent)e).Records.Select(r => string.Join("|", r.Select(f => f.Name == null ? f.Value : f.Name + "=" + f.Value))));
        }

        // ---------------------------------------------------------------- refusals

        [Theory]
        [InlineData("PulseGenerator", "data=x", typeof(ArgumentNullException))]
        [InlineData("PulseGenerator", "type=No.Such, DorsaNia.Components", typeof(ArgumentOutOfRangeException))]
        [InlineData("RecurrenceGenerator", "data=x", typeof(ArgumentNullException))]
        [InlineData("FileWatcherGenerator", "fileFilter=*.txt", typeof(ArgumentNullException))]
        [InlineData("FileWatcherGenerator", "path={dir};eventFilter=Moved", typeof(ArgumentOutOfRangeException))]
        [InlineData("FileToEventGenerator", "path={dir}", typeof(ArgumentNullException))]
        [InlineData("FileToEventGenerator", "path={dir};type=No.Such", typeof(ArgumentOutOfRangeException))]
        [InlineData("FileToEventGenerator", "type=DorsaNia.Components.XMLFileToEventSplitter, DorsaNia.Components;xpath=/a", typeof(ArgumentNullException))]
        [InlineData("FileToEventGenerator", "path={dir};type=DorsaNia.Components.XMLFileToEventSplitter, DorsaNia.Components", typeof(ArgumentNullException))]
        [InlineData("FileToEventGenerator", "path={dir};type=DorsaNia.Components.DelimitedFileToEventSplitter, DorsaNia.Components;footerLines=two", typeof(ArgumentOutOfRangeException))]
        [InlineData("FileToEventGenerator", "path={dir};type=DorsaNia.Components.FixedFileToEventSplitter, DorsaNia.Components;allRecord=A;A=A,PA,1", typeof(ArgumentOutOfRangeException))]
        [InlineData("FileToEventGenerator", "path={dir};type=DorsaNia.Components.FixedFileToEventSplitter, DorsaNia.Components;masterRecord=A;allRecord=A;A=A,PA", typeof(ArgumentOutOfRangeException))]
        [InlineData("FileReceiver", "lineFormat=x", typeof(ArgumentNullException))]
        [InlineData("LaunchTaskReceiver", "commandLineFormat=x", typeof(ArgumentNullException))]
        [InlineData("MSMQGenerator", "action=Peek", typeof(ArgumentNullException))]
        public void A_bad_setting_refuses_to_initialise(string type, string settings, Type expected)
        {
            // The plug-in is loaded outside the recorded lambda, so only Initialize's exception is
            // captured; Record.Exception gives null when nothing is thrown, and IsType then fails.
            // In the rows, a setting left out expects ArgumentNullException and a value that
            // cannot be used expects ArgumentOutOfRangeException.
            object plugin = Load(type);
            Exception ex = Xunit.Record.Exception(() =>
            {
                if (plugin is IGenerator) ((IGenerator)plugin).Initialize(Gen(settings));
                else ((IReceiver)plugin).Initialize(Rec(settings));
            });
            // IsType checks the exact type, so a derived exception would not pass.
            Assert.IsType(expected, ex);
        }

        // ---------------------------------------------------------------- events

        [Fact]
        public void GeneratorContext_gives_a_plain_event_the_priority_asked_for()
        {
            GeneratorContext ctx = Gen("");
            // A null event type asks for a plain event; the priority passed here must win over the
            // Normal priority the context was built with.
            Assert.Equal(EventPriority.Highest, ctx.GetNewGeneratorEvent(null, EventPriority.Highest).Priority);
        }

        // ---------------------------------------------------------------- pulses

        [Theory]
        [InlineData("PulseCalculator", "numberOfPulse=3;pulsePeriod=2;quietPeriod=5", "1000,1000,5000,1000")]
        [InlineData("PulseCalculator", "numberOfPulse=1;pulsePeriod=2;quietPeriod=5", "7000,7000")]
        [InlineData("NormalCalculator", "globalPeriod=6;numberOfInterval=6;numberOfPulse=4;mean=4;deviation=1", "2000,1000,500,500,1000,1000,2000")]
        [InlineData("ExponentialCalculator", "globalPeriod=3;numberOfInterval=3;numberOfPulse=3;lambda=1", "500,500,1000,1000,500")]
        public void A_calculator_gives_its_delays_over_and_over(string type, string settings, string delays)
        {
            // Each expected list is one full cycle of delays plus the first delay again, so the
            // test also sees the cycle repeat: a cycle sums to pulsePeriod plus quietPeriod
            // seconds (1000+1000+5000 = 7000 with three pulses, a single 7000 with one) or to
            // globalPeriod seconds (2000+1000+500+500+1000+1000 = 6000).
            IPulseCalculator calculator = (IPulseCalculator)Load(type);
            calculator.Initialize(new TestSettings(settings), log);
            // Reset comes before the first NextDelay, so the cycle starts from its beginning.
            calculator.Reset();
            // The expected string only sets how many times NextDelay is called; Join enumerates
            // the lazy Select once, so there is exactly one call per listed value.
            Assert.Equal(delays, string.Join(",", delays.Split(',').Select(d => calculator.NextDelay())));
        }

        [Fact]
        public void PulseGenerator_fires_a_PulseEvent_at_each_delay_until_stopped()
        {
            const string type = "DorsaNia.Components.PulseCalculator, DorsaNia.Components";
            long t0, t1, t2, t3;
            // By the calculator case above, a 1 s pulsePeriod over three pulses should give gaps
            // near 500 ms and then the 2 s quietPeriod; the ranges leave room for thread
            // scheduling.
            using (RunningGenerator run = Start("PulseGenerator", "type=" + type + ";data=D;numberOfPulse=3;pulsePeriod=1;quietPeriod=2"))
            {
                PulseEvent first = (PulseEvent)run.Next(out t0);
                run.Next(out t1); run.Next(out t2); run.Next(out t3);
                // The event carries the calculator's type name and the data setting as given.
                Assert.Equal(type, first.CalculatorType);
                Assert.Equal("D", first.Data);
                Assert.InRange(t1 - t0, 350, 1500);
                Assert.InRange(t2 - t1, 350, 1500);
                Assert.InRange(t3 - t2, 1850, 3500);
            }
            // Checked after the using block, when Dispose has stopped the generator and joined its
            // thread; "gen" is the default name from Gen.
            Assert.True(log.Has("PulseGenerator gen stopped"));
        }

        // ---------------------------------------------------------------- recurrence

        [Theory]
        [InlineData(0)]
        [InlineData(10)]
        public void RecurrenceGenerator_fires_a_RecurrenceEvent_at_each_occurrence_from_now_on(int minutesSinceStart)
        {
            long t0, t1;
            // Local start time, 0 or 10 minutes back; with 10 minutes back about 600 occurrences
            // lie in the past, and the 600–2000 ms gap between the first two events shows they are
            // not fired in a burst.
            string start = DateTime.Now.AddMinutes(-minutesSinceStart).ToString("yyyyMMddTHHmmss");
            using (RunningGenerator run = Start("RecurrenceGenerator", "rule=FREQ=SECONDLY;data=D;start=" + start))
            {
                RecurrenceEvent first = (RecurrenceEvent)run.Next(out t0);
                run.Next(out t1);
                // The event echoes the rule and data settings.
                Assert.Equal("FREQ=SECONDLY", first.Rule);
                Assert.Equal("D", first.Data);
                Assert.InRange(t1 - t0, 600, 2000);
            }
        }

        // ---------------------------------------------------------------- file watcher

        [Fact]
        public void FileWatcherGenerator_reports_the_changes_its_filters_let_through()
        {
            using (RunningGenerator run = Start("FileWatcherGenerator", "path={dir};fileFilter=*.txt;eventFilter=Created, Deleted"))
            {
                string path = Path.Combine(dir, "a.txt");
                // Writing a file may raise Changed after Created; eventFilter leaves Changed out,
                // and fileFilter leaves b.log out.
                File.WriteAllText(path, "x");
                File.WriteAllText(Path.Combine(dir, "b.log"), "x");
                FileWatcherEvent created = (FileWatcherEvent)run.Next();
                File.Delete(path);
                FileWatcherEvent deleted = (FileWatcherEvent)run.Next();
                Assert.Equal(WatcherChangeTypes.Created, created.ChangeType);
                Assert.Equal(path, created.FullPath);
                // OldName is empty, not null, for a change that is not a rename.
                Assert.Equal("", created.OldName);
                Assert.Equal(WatcherChangeTypes.Deleted, deleted.ChangeType);
                Assert.Equal("a.txt", deleted.Name);
                // Half a second more with nothing queued shows that neither b.log nor any other
                // change got through.
                Thread.Sleep(500);
                Assert.Empty(run.Events);
            }
        }

        // ---------------------------------------------------------------- file to event

        [Theory]
        [InlineData("DelimitedFileToEventSplitter", "columnSeparator=,", "1,a\n2,b\n", "1|a~2|b")]
        [InlineData("FixedFileToEventSplitter", "masterRecord=H;allRecord=H,D;H=H,PH,1,2;D=D,PD,1,1", "Hab\nDx\nHcd\n", "H|ab+D|x~H|cd")]
        [InlineData("XMLFileToEventSplitter", "xpath=/r/i", "<r><i>1</i><j/><i>2</i></r>", "<i>1</i>~<i>2</i>")]
        public void FileToEventGenerator_turns_each_dropped_file_into_events(string splitter, string settings, string content, string expected)
        {
            // Built in full because the generator's type setting takes an assembly-qualified name.
            string type = "DorsaNia.Components." + splitter + ", DorsaNia.Components";
            using (RunningGenerator run = Start("FileToEventGenerator", "path={dir};fileFilter=*.in;data=D;type=" + type + ";" + settings))
            {
                string path = Drop("f.in", content);
                List<string> seen = new List<string>();
                // One event is taken per '~'-separated part of the expected string.
                foreach (string unused in expected.Split('~'))
                {
                    GeneratorEvent e = run.Next();
                    // Read by reflection because the event class depends on the splitter
                    // (RecordEvent or XMLEvent); each must expose the dropped file's path as
                    // Filename and the data setting as Data.
                    Assert.Equal(path, (string)e.GetType().GetProperty("Filename").GetValue(e));
                    Assert.Equal("D", (string)e.GetType().GetProperty("Data").GetValue(e));
                    seen.Add(Show(e));
                }
                // Order counts here: one file's events must come in file order. In the XML row the
                // j element is not matched by /r/i, so there are two events.
                Assert.Equal(expected, string.Join("~", seen));
            }
        }

        [Fact]
        public void FileToEventGenerator_splits_files_moved_in_at_once_each_with_its_own_values()
        {
            using (RunningGenerator run = Start("FileToEventGenerator", "path={dir};fileFilter=*.in;type=DorsaNia.Components.DelimitedFileToEventSplitter, DorsaNia.Components;columnSeparator=,"))
            {
                // written in a folder that is not watched, then moved in one after the other at once
                string staging = Directory.CreateDirectory(Path.Combine(dir, "staging")).FullName;
                List<string> expected = new List<string>();
                for (int f = 0; f < 20; f++)
                {
                    File.WriteAllText(Path.Combine(staging, f + ".in"), string.Concat(Enumerable.Range(0, 2000).Select(r => f + "," + r + "\n")));
                    expected.AddRange(Enumerable.Range(0, 2000).Select(r => f + ":" + f + "|" + r));
                }
                foreach (string file in Directory.GetFiles(staging))
                    File.Move(file, Path.Combine(dir, Path.GetFileName(file)));

                List<string> seen = new List<string>();
                Tuple<GeneratorEvent, long> t;
                // Events are taken until none arrives for 3 s, so their count is checked as well
                // as their contents.
                while (run.Events.TryTake(out t, 3000))
                    seen.Add(Path.GetFileNameWithoutExtension(((RecordEvent)t.Item1).Filename) + ":" + Show(t.Item1));
                // Both lists are sorted because events from different files may interleave.
                Assert.Equal(expected.OrderBy(e => e), seen.OrderBy(e => e));
            }
        }

        /// <summary>What FileToEventGenerator does with a new file, without the watcher.</summary>
        string Split(string splitter, string settings, string content)
        {
            // The splitter yields one argument array per event; ctx builds an event of the
            // splitter's EventType from each, and Show turns it into text.
            string path = Path.Combine(dir, "f.txt");
            File.WriteAllText(path, content);
            GeneratorContext ctx = Gen(settings);
            IFileToEventSplitter s = (IFileToEventSplitter)Load(splitter);
            s.Initialize(ctx);
            s.SetFile(path);
            List<string> events = new List<string>();
            foreach (object[] args in s)
                events.Add(Show(ctx.GetNewGeneratorEvent(s.EventType, args)));
            return string.Join("~", events);
        }

        [Theory]
        [InlineData("columnSeparator=,;headerLines=2;footerLines=2;ignorePrefixLine=#", "h1\nh2\na,b\n\n#c,d\ne,f\nfoot\n", "a|b~e|f")]
        [InlineData("columnSeparator=,;headerLines=2;headerLineWithColumnsName=2", "x\nk,v\n1,2,3\n", "k=1|v=2|3")]
        [InlineData("columnSeparator=,;columnEnclosure=\";escape=\\", "\"a,b\",c,\"d\\\",e\"", "a,b|c|d\",e")]
        [InlineData("columnSeparator=:;escape=\\", "a\\:b:c\\\\d", "a:b|c\\d")]
        [InlineData("columnSeparator=,;escape=\\", "a,b\\,", "a|b,")]
        public void DelimitedFileToEventSplitter_gives_one_record_per_kept_line(string settings, string content, string expected)
        {
            Assert.Equal(expected, Split("DelimitedFileToEventSplitter", settings, content));
        }

        [Theory]
        [InlineData("masterRecord=H;allRecord=H,D;H=H,PH,1,3;D=D,PD,1,2", "Habc\nDxy\nQqq\nDzz\nHdef\n", "H|abc+D|xy+D|zz~H|def")]
        [InlineData("masterRecord=M;allRecord=M,D;M=M,L,2,3;D=D,L,1,1", "AABBB\nxy\nzw\nCCDD\nEEFFF\n", "AA|BBB+x|y+z|w~EE|FFF")]
        public void FixedFileToEventSplitter_gives_one_event_per_master_record_with_its_details(string settings, string content, string expected)
        {
            // Details attach to the master record before them; a line the splitter cannot analyse
            // ("Qqq", "CCDD") is left out of the events and logged as an error, which each row
            // must produce.
            Assert.Equal(expected, Split("FixedFileToEventSplitter", settings, content));
            Assert.True(log.Has("Error Unable to analyse line in file"));
        }

        // ---------------------------------------------------------------- manual event

        [Theory]
        [InlineData("", "Syntax : SetManualGenerator <ManualGenerator identifier>")]
        [InlineData("nobody", "Unable to contact manual generator with 'nobody' identifier !")]
        public void SetManualEvent_answers_what_it_could_do(string arguments, string answer)
        {
            string exe = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "SetManualEvent.exe");
            // The Mono.Runtime type exists only under Mono, where the program is started through
            // the mono command with the exe path quoted as its first argument.
            bool mono = Type.GetType("Mono.Runtime") != null;
            ProcessStartInfo psi = new ProcessStartInfo(mono ? "mono" : exe, (mono ? "\"" + exe + "\" " : "") + arguments)
            { UseShellExecute = false, RedirectStandardOutput = true };
            using (Process p = Process.Start(psi))
            {
                // All output is read before waiting, so the child cannot block on a full pipe.
                string output = p.StandardOutput.ReadToEnd();
                Assert.True(p.WaitForExit(30000));
                Assert.Equal(answer, output.Trim());
            }
        }

        // ---------------------------------------------------------------- receivers

        [Theory]
        [InlineData(true, true)]
        [InlineData(false, true)]
        [InlineData(true, false)]
        public void FileReceiver_writes_a_line_per_event_between_header_and_footer(bool forceOpenCloseOnEvent, bool appendFile)
        {
            IReceiver r = (IReceiver)Load("FileReceiver");
            // Events of generators g1 and g2 go to out-g1.txt and out-g2.txt through {1} =
            // GeneratorName; each file gets its header once, one line per event and the footer,
            // which must be there once Terminate returns. The rows cover opening the file per
            // event and appending or not.
            ReceiverContext ctx = Rec("filenameFormat={dir}/out-{1}.txt;filenameArguments=GeneratorName;headerFormat=H {1};headerArguments=GeneratorName;" +
                "lineFormat=L {1} {2};lineArguments=GeneratorName,ReceiverContext.Name;footerFormat=F;forceOpenCloseOnEvent=" + forceOpenCloseOnEvent + ";appendFile=" + appendFile);
            r.Initialize(ctx);
            foreach (string g in new[] { "g1", "g1", "g2" })
                r.Run(Gen("", g).GetNewGeneratorEvent(), new EventContext(ctx.GroupContext));
            r.Terminate();
            Assert.Equal(new[] { "H g1", "L g1 rcv", "L g1 rcv", "F" }, File.ReadAllLines(Path.Combine(dir, "out-g1.txt")));
            Assert.Equal(new[] { "H g2", "L g2 rcv", "F" }, File.ReadAllLines(Path.Combine(dir, "out-g2.txt")));
        }

        [Fact]
        public void FileReceiver_opening_the_file_per_event_keeps_every_line_of_events_run_at_once()
        {
            IReceiver r = (IReceiver)Load("FileReceiver");
            ReceiverContext ctx = Rec("filenameFormat={dir}/out.txt;headerFormat=H;lineFormat=L;forceOpenCloseOnEvent=true");
            r.Initialize(ctx);
            // Four threads share one receiver for 100 events each; the file must hold one header
            // and all 400 lines, none lost or doubled.
            Thread[] threads = Enumerable.Range(0, 4).Select(i => new Thread(() =>
            {
                for (int e = 0; e < 100; e++)
                    r.Run(Gen("").GetNewGeneratorEvent(), new EventContext(ctx.GroupContext));
            })).ToArray();
            foreach (Thread t in threads) t.Start();
            foreach (Thread t in threads) t.Join();
            Assert.Equal(new[] { "H" }.Concat(Enumerable.Repeat("L", 400)), File.ReadAllLines(Path.Combine(dir, "out.txt")));
        }

        [Fact]
        public void LaunchTaskReceiver_starts_the_task_of_each_event_and_logs_one_that_cannot_start()
        {
            string output = Path.Combine(dir, "task.txt");
            IReceiver r = (IReceiver)Load("LaunchTaskReceiver");
            // The task is {1} = GeneratorName, so generators named "/bin/sh" make the task a
            // shell, and the command line appends the event's Id to task.txt.
            ReceiverContext ctx = Rec("taskFormat={1};taskArguments=GeneratorName;commandLineFormat=-c \"echo {1} >> " + output + "\";commandLineArguments=Id");
            r.Initialize(ctx);
            GeneratorEvent first = Gen("", "/bin/sh").GetNewGeneratorEvent(), last = Gen("", "/bin/sh").GetNewGeneratorEvent();
            r.Run(first, new EventContext(ctx.GroupContext));
            // The middle event names a task that does not exist; its failure must be logged and
            // must not stop the third event from running.
            r.Run(Gen("", "/no/such/task").GetNewGeneratorEvent(), new EventContext(ctx.GroupContext));
            r.Run(last, new EventContext(ctx.GroupContext));
            // The shells run apart from the test, so it waits until both lines are written.
            TestService.WaitFor(() => File.Exists(output) && File.ReadAllLines(output).Length == 2, 10, "the two task lines");
            // The lines may be written in either order; ordering by whether a line is the last Id
            // (false before true) puts the first Id ahead, e.g. file lines [last, first] sort to
            // [first, last].
            Assert.Equal(new[] { first.Id.ToString(), last.Id.ToString() }, File.ReadAllLines(output).OrderBy(l => l == last.Id.ToString()));
            Assert.True(log.Has("Error Error when launching task /no/such/task with arguments"));
        }

        [Fact]
        public void PlugReceiver_logs_the_kind_of_event_and_waits_its_delay()
        {
            IReceiver r = (IReceiver)Load("PlugReceiver");
            ReceiverContext ctx = Rec("minDelay=1;maxDelay=2");
            r.Initialize(ctx);
            // A PulseEvent built from the arguments {"Calc", "D"}; the log check shows "Calc"
            // lands in CalculatorType.
            GeneratorEvent e = Gen("").GetNewGeneratorEvent(typeof(PulseEvent), new object[] { "Calc", "D" });
            Stopwatch sw = Stopwatch.StartNew();
            r.Run(e, new EventContext(ctx.GroupContext));
            // minDelay=1 and maxDelay=2 should keep Run busy between 1 and 2 s; the range allows
            // some slack on both sides.
            Assert.InRange(sw.ElapsedMilliseconds, 950, 2500);
            Assert.True(log.Has("PlugReceiver rcv PulseEvent CalculatorType = Calc"));
        }

        // ---------------------------------------------------------------- loggers

        [Fact]
        public void FileLogger_writes_the_levels_its_filter_keeps_in_its_formats()
        {
            ILogger l = (ILogger)Load("FileLogger");
            // {0:yyyy} puts the current year in the file name. By the expected line
            // "Warning/7/careful", {2} is the level, {3} the id and {5} the message; the "\\n" in
            // the settings reaches the logger as backslash-n and must end each line.
            l.Initialize(Log("filenameFormat={dir}/log-{0:yyyy}.txt;filterLevel=Warning, Error;lineFormat={2}/{3}/{5}\\n;lineFormatException={2}/{5}/{6}\\n"));
            l.Write(LoggerLevel.Information, "dropped");
            l.Write(LoggerLevel.Warning, "careful", 7);
            // Information is outside filterLevel and must not be written; the error with an
            // exception uses lineFormatException, whose {6} must hold the exception text.
            l.Write(LoggerLevel.Error, "failed", new InvalidOperationException("boom"));
            string[] lines = File.ReadAllLines(Path.Combine(dir, "log-" + DateTime.Now.Year + ".txt"));
            Assert.Equal("Warning/7/careful", lines[0]);
            Assert.StartsWith("Error/failed/", lines[1]);
            Assert.Contains("Exception error : System.InvalidOperationException: boom", string.Join("\n", lines));
            Assert.DoesNotContain(lines, s => s.Contains("dropped"));
        }

        [Fact]
        public void EventLogger_writes_the_levels_its_filter_keeps_as_entries_of_its_journal()
        {
            string folder = Path.Combine(dir, "eventlog");
            // Mono reads MONO_EVENTLOG_TYPE and, given "local:" and a folder, keeps each journal
            // as a subfolder with one file per entry, which the test then reads.
            Environment.SetEnvironmentVariable("MONO_EVENTLOG_TYPE", "local:" + folder);
            ILogger l = (ILogger)Load("EventLogger");
            l.Initialize(Log("journal=DorsaNiaTests;source=DorsaNiaTestsSource;filterLevel=Error"));
            l.Write(LoggerLevel.Information, "dropped");
            l.Write(LoggerLevel.Error, "failed", 9);
            string[] entries = Directory.GetFiles(Path.Combine(folder, "DorsaNiaTests"));
            // Single because filterLevel=Error drops the Information write; the id 9 shows as
            // InstanceID.
            Assert.Single(entries);
            string entry = File.ReadAllText(entries[0]);
            Assert.Contains("Source: DorsaNiaTestsSource", entry);
            Assert.Contains("InstanceID: 9", entry);
            Assert.Contains("failed", entry);
        }
    }
}
