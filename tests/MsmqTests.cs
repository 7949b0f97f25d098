/*
 * Tests MSMQGenerator and MSMQReceiver against a real message queue. Each test gets a fresh
 * private transactional queue, named with a GUID, which is created in the constructor and deleted
 * in Dispose. The service tests build a Msmq service whose Queue generator polls that queue and
 * whose one ReceiversLine group holds the receivers under test; they run it as a process and read
 * its Msmq.log and output files. The polling-error test instead runs a single MSMQGenerator on a
 * thread of the test process through Start and Stop, logging to a RecordingLogger. Send returns
 * the message ids so that log lines can be matched to messages.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Messaging;
using System.Threading;
using DorsaNia.API;
using DorsaNia.Components;
using Xunit;

namespace DorsaNia.Tests
{
    /// <summary>
    /// MSMQGenerator and MSMQReceiver against the real System.Messaging of Mono over RabbitMQ
    /// (MONO_MESSAGING_PROVIDER must name the RabbitMQ provider), in services run as the README
    /// says and unit by unit.
    /// </summary>
    public class MsmqTests : IDisposable
    {
        /// <summary>
        /// The polling delay of the in-process generator. Two time bounds come from it: Stop's join
        /// bound is 10 * Delay = 1000 ms, and the stop-time bound is 2 * Delay + 500 = 700 ms.
        /// </summary>
        const int Delay = 100;
        /// <summary>
        /// ".\private$\" names a private queue on the local machine, and the GUID keeps each test's
        /// queue separate.
        /// </summary>
        readonly string path = @".\private$\dorsania-test-" + Guid.NewGuid().ToString("N");
        readonly MessageQueue queue;
        readonly RecordingLogger logger = new RecordingLogger();
        MSMQGenerator generator;
        Thread runner;

        public MsmqTests()
        {
            // The second argument makes the queue transactional, which the commit and rollback
            // test needs.
            queue = MessageQueue.Create(path, true);
        }

        public void Dispose()
        {
            // A failed in-process test can leave the generator thread running, so it is stopped
            // before the queue is closed and deleted.
            if (runner != null && runner.IsAlive)
                Stop();
            queue.Close();
            MessageQueue.Delete(path);
        }

        [Fact]
        public void PeekServiceLogsEachMessageAndRemovesIt()
        {
            string[] sent = Send(3);
            // Peek action: Plug logs each message, and the MSMQReceiver, named Remove, must take
            // it off the queue. The wait needs all three messages logged and the queue empty.
            using (ServiceRun run = new ServiceRun(Service("Peek", Receiver("PlugReceiver", "") + Receiver("MSMQReceiver", "")), "Msmq"))
            {
                TestService.WaitFor(() => sent.All(id => Logged(run, "PlugReceiver Plug MSMQEvent MessageId = " + id)) && QueueIsEmpty(), 120, "three messages logged and removed");
                string[] log = StopService(run);
                Assert.Equal(3, log.Count(l => l.Contains("MSMQGenerator Queue launch an event")));
                // Plug must start events in the order they were sent: the MessageId fields, cut
                // out by Between, must equal the sent ids in order.
                Assert.Equal(sent, log.Where(l => l.Contains("PlugReceiver Plug start an event")).Select(l => Between(l, "[MessageId:", "]")));
                // Every "start an event" line, from either receiver, carries the queue path and
                // the Peek action.
                Assert.All(log.Where(l => l.Contains("start an event")), l => Assert.Contains("[QueueName:" + path + "] [Action:Peek]", l));
            }
            Assert.True(QueueIsEmpty());
        }

        [Fact]
        public void ReceiveServiceRollsBackQueuedEventsAtStopAndReceivesThemAfterRestart()
        {
            string[] sent = Send(3);
            // The slow PlugReceiver keeps the events queued before the FileReceiver.
            string config = Service("Receive", Receiver("PlugReceiver", Setting("minDelay", "3") + Setting("maxDelay", "3"))
                + Receiver("FileReceiver", Setting("filenameFormat", "Msmq.txt") + Setting("headerFormat", "start") + Setting("lineFormat", "{1}") + Setting("lineArguments", "MessageId") + Setting("footerFormat", "end") + Setting("forceOpenCloseOnEvent", "true")));
            string[] written, rolledBack;
            using (ServiceRun run = new ServiceRun(config, "Msmq"))
            {
                // The wait needs the generator to have launched all three events while only the
                // first has reached Msmq.txt.
                TestService.WaitFor(() => run.Lines("Msmq.log").Count(l => l.Contains("launch an event")) == 3 && run.Lines("Msmq.txt").Contains(sent[0]),
                    120, "three events at once (RabbitMQ started with rabbitmq/advanced.config?), the first written");
                string[] log = StopService(run);
                // sent.Contains keeps only the ids, leaving out the "start" and "end" lines;
                // rolledBack holds the ids named in a rollback log line.
                written = run.Lines("Msmq.txt").Where(sent.Contains).ToArray();
                rolledBack = sent.Where(id => log.Any(l => l.Contains("Terminate MSMQEvent and rollback message") && l.Contains(id))).ToArray();
            }
            Assert.NotEmpty(rolledBack);
            // Written ids followed by rolled-back ids must give exactly the sent ids in order, so
            // each message is either written or rolled back, never both and never lost.
            Assert.Equal(sent, written.Concat(rolledBack));

            // Written messages were committed at the stop; the rolled back ones come back once
            // the first process has ended.
            using (ServiceRun run = new ServiceRun(config, "Msmq"))
            {
                // The second run must write exactly the rolled-back ids, in any order, and leave
                // the queue empty.
                TestService.WaitFor(() => run.Lines("Msmq.txt").Count(sent.Contains) == rolledBack.Length, 120, "the rolled back messages written");
                StopService(run);
                Assert.Equal(rolledBack.OrderBy(id => id), run.Lines("Msmq.txt").Where(sent.Contains).OrderBy(id => id));
            }
            Assert.True(QueueIsEmpty());
        }

        [Fact]
        public void PollingErrorsAreLoggedAndStopStillEndsRun()
        {
            // A failure of this process only: an unreachable host would leave the provider's
            // pooled connection closed for the next tests of the process.
            Send(1);
            // The event handler throws, so the generator meets the error while polling; the log
            // line ends with '!' and the exception type.
            Start(delegate { throw new InvalidOperationException("handler failed"); });
            TestService.WaitFor(() => logger.Lines.Any(l => l.StartsWith("Error MSMQGenerator gen error while polling") && l.EndsWith("!InvalidOperationException")), 10, "the polling error");
            Stopwatch watch = Stopwatch.StartNew();
            Stop();
            // With Delay at 100 the bound is 700 ms, so the stop must not take much more than two
            // polling delays.
            Assert.True(watch.ElapsedMilliseconds < 2 * Delay + 500, "stopped after " + watch.ElapsedMilliseconds + " ms");
        }

        /// <summary>
        /// The service stops (mono-service removes its lock file once OnStop has returned), but
        /// its process stays: Mono's RabbitMQ client keeps its connections in foreground threads.
        /// ServiceRun.Dispose kills it. Returns the service's log.
        /// </summary>
        static string[] StopService(ServiceRun run)
        {
            run.Signal("TERM");
            TestService.WaitFor(() => !File.Exists(Path.Combine(run.Folder, "lock")), 120, "the service to stop");
            string[] log = run.Lines("Msmq.log");
            Assert.Contains(log, l => l.EndsWith("Service Msmq stopped"));
            return log;
        }

        string Service(string action, string receivers)
        {
            // The single generator Queue reads this test's queue with the given action. The
            // receivers share one ReceiversLine group, so each event passes through them in order.
            return TestService.Config("<service name=\"Msmq\" timeoutOnStop=\"60\" dispatcherFrequency=\"100\"><loggers><logger name=\"Log\" type=\"DorsaNia.Components.FileLogger, DorsaNia.Components\"><settings>"
                + Setting("filenameFormat", "Msmq.log") + "</settings></logger></loggers><generators><generator name=\"Queue\" type=\"DorsaNia.Components.MSMQGenerator, DorsaNia.Components\"><settings>"
                + Setting("queueName", path) + Setting("action", action) + Setting("delayPooling", "200") + "</settings></generator></generators>"
                + "<groups><group name=\"Line\" subscribe=\"Queue\" synchronizeReceiver=\"ReceiversLine\">" + receivers + "</group></groups></service>");
        }

        static string Receiver(string type, string settings)
        {
            // Plug for PlugReceiver, File for FileReceiver, and Remove for any other type, here
            // MSMQReceiver; the log lines checked above use these names.
            string name = type == "PlugReceiver" ? "Plug" : type == "FileReceiver" ? "File" : "Remove";
            return "<add name=\"" + name + "\" type=\"DorsaNia.Components." + type + ", DorsaNia.Components\"><settings>" + settings + "</settings></add>";
        }

        static string Setting(string key, string value)
        {
            return "<setting key=\"" + key + "\" value=\"" + value + "\"/>";
        }

        static bool Logged(ServiceRun run, string text)
        {
            return run.Lines("Msmq.log").Any(l => l.Contains(text));
        }

        static string Between(string line, string before, string after)
        {
            // Returns the text between the first "before" and the next "after"; for example, "x
            // [MessageId:abc] y" with "[MessageId:" and "]" gives "abc".
            int start = line.IndexOf(before) + before.Length;
            return line.Substring(start, line.IndexOf(after, start) - start);
        }

        bool QueueIsEmpty()
        {
            try
            {
                // Peek leaves any message in place. When the timeout passes with no message, Peek
                // throws MessageQueueException, which is taken to mean empty.
                queue.Peek(TimeSpan.FromMilliseconds(200));
                return false;
            }
            catch (MessageQueueException)
            {
                return true;
            }
        }

        string[] Send(int count)
        {
            string[] ids = new string[count];
            for (int i = 0; i < count; i++)
            {
                Message message = new Message("message " + i);
                queue.Send(message);
                // Message.Id is read after Send has assigned it; it is the id the service logs as
                // MessageId.
                ids[i] = message.Id;
            }
            return ids;
        }

        void Start(EventHandler<GeneratorEvent> onEvent)
        {
            // The settings are given as semicolon-separated key=value pairs: polling every Delay,
            // with the Peek action, on this test's queue.
            TestSettings settings = new TestSettings("queueName=" + path + ";action=Peek;delayPooling=" + Delay);
            generator = new MSMQGenerator();
            generator.Initialize(new GeneratorContext("svc", "gen", settings, logger, EventPriority.Normal));
            generator.NewEvent += onEvent;
            runner = new Thread(generator.Run);
            runner.Start();
        }

        void Stop()
        {
            generator.Stop();
            // Run must return within 10 * Delay = 1000 ms of Stop.
            Assert.True(runner.Join(10 * Delay), "Run did not end after Stop");
        }
    }
}
