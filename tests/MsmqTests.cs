using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Messaging;
using System.Runtime.CompilerServices;
using System.Threading;
using DorsaNia.API;
using DorsaNia.Components;
using Xunit;

namespace DorsaNia.Tests
{
    /// <summary>
    /// MSMQGenerator and MSMQReceiver against the real System.Messaging of Mono over RabbitMQ
    /// (MONO_MESSAGING_PROVIDER must name the RabbitMQ provider).
    /// </summary>
    public class MsmqTests : IDisposable
    {
        const int Delay = 100;
        readonly string path = @".\private$\dorsania-test-" + Guid.NewGuid().ToString("N");
        readonly MessageQueue queue;
        readonly RecordingLogger logger = new RecordingLogger();
        readonly List<MSMQEvent> events = new List<MSMQEvent>();
        readonly EventContext eventContext;
        MSMQGenerator generator;
        Thread runner;

        public MsmqTests()
        {
            queue = MessageQueue.Create(path, true);
            ServiceContext service = new ServiceContext("svc", 5000, false, 100, true);
            eventContext = new EventContext(new GroupContext(service, "grp", ReceiverSynchronization.Independant, false, new List<string> { "gen" }));
        }

        public void Dispose()
        {
            if (runner != null && runner.IsAlive)
                Stop();
            queue.Close();
            MessageQueue.Delete(path);
        }

        [Fact]
        public void PeekRaisesEachMessageOnceAndReceiverRemovesIt()
        {
            string[] sent = Send(3);
            IReceiver receiver = (IReceiver)Activator.CreateInstance(Type.GetType("DorsaNia.Components.MSMQReceiver, DorsaNia.Components", true, true));
            receiver.Initialize(new ReceiverContext(eventContext.GroupContext.ServiceContext, eventContext.GroupContext, "rcv", 1, ReceiverThreading.MonoThread, new Settings(), logger));
            Start("Peek");

            for (int i = 0; i < 3; i++)
            {
                Assert.True(WaitFor(() => Count() == i + 1), "event " + (i + 1) + " not raised");
                Thread.Sleep(5 * Delay);
                Assert.Equal(i + 1, Count()); // still at the head, not raised again
                MSMQEvent evt = events[i];
                Assert.Equal(sent[i], evt.MessageId);
                Assert.Equal(sent[i], evt.Message.Id);
                Assert.Equal(MSMQGeneratorAction.Peek, evt.Action);
                Assert.Null(evt.Transaction);
                Assert.Equal("payload", evt.Data);
                Assert.Equal(path, evt.QueueName);
                receiver.Run(evt, eventContext);
            }
            Stop();
            Assert.Equal(3, Count());
            Assert.Throws<MessageQueueException>(() => queue.Peek(TimeSpan.FromMilliseconds(500)));
        }

        [Fact]
        public void ReceivedMessageIsCommittedWhenItsEventIsFinalized()
        {
            string[] sent = Send(1);
            Start("Receive");
            Assert.True(WaitFor(() => Count() == 1), "no event raised");
            WeakReference transaction;
            WeakReference weak = EndSequence(sent[0], out transaction);

            // Once nothing holds the event its finalizer commits the transaction; only weak
            // references are kept here, so the generator alone keeps the transaction alive.
            for (int i = 0; i < 50 && weak.IsAlive; i++)
            {
                GC.Collect();
                GC.WaitForPendingFinalizers();
                Thread.Sleep(Delay);
            }
            Assert.False(weak.IsAlive);
            Assert.NotEqual(MessageQueueTransactionStatus.Pending, StatusOf(transaction));
            Thread.Sleep(5 * Delay);
            Stop();
            Assert.Equal(0, Count()); // not rolled back and received again
            Assert.Throws<MessageQueueException>(() => queue.Peek(TimeSpan.FromMilliseconds(500)));
        }

        [Fact]
        public void MessageAbortedAtServiceStopGoesBackToTheQueue()
        {
            string[] sent = Send(1);
            Start("Receive");
            Assert.True(WaitFor(() => Count() == 1), "no event raised");
            MSMQEvent first = events[0];
            Assert.Equal(sent[0], first.MessageId);
            Assert.Equal(MessageQueueTransactionStatus.Pending, first.Transaction.Status);

            first.Terminate(eventContext, EndCode.StopService, logger);
            Assert.Equal(MessageQueueTransactionStatus.Aborted, first.Transaction.Status);
            Assert.True(logger.Has(l => l.Contains("Terminate MSMQEvent and rollback message") && l.Contains(sent[0])));

            // Once the aborted transaction is released the message is received again.
            Assert.True(WaitFor(() => Count() == 2), "aborted message not received again");
            MSMQEvent second = events[1];
            Assert.Equal(sent[0], second.MessageId);
            second.Terminate(eventContext, EndCode.StopService, logger);
            Stop();
            Assert.Equal(sent[0], queue.Peek(TimeSpan.FromSeconds(2)).Id);
        }

        [Fact]
        public void PollingErrorsAreLoggedAndStopStillEndsRun()
        {
            StartOn(@"nohost.invalid\private$\dorsania-test", "Peek", null);
            Assert.True(WaitFor(() => logger.Has(l => l.StartsWith("Error") && l.Contains("error while polling"))));
            Stopwatch watch = Stopwatch.StartNew();
            Stop();
            Assert.True(watch.ElapsedMilliseconds < 2 * Delay + 500, "stopped after " + watch.ElapsedMilliseconds + " ms");
        }

        [Fact]
        public void MissingQueueNameIsRefused()
        {
            MSMQGenerator gen = new MSMQGenerator();
            Settings settings = new Settings { { "action", "Peek" } };
            ArgumentNullException ex = Assert.Throws<ArgumentNullException>(() => gen.Initialize(new GeneratorContext("svc", "gen", settings, logger, EventPriority.Normal)));
            Assert.Equal("queueName", ex.ParamName);
            Assert.Contains("setting 'queueName' is mandatory for MSMQGenerator gen", ex.Message);
        }

        /// <summary>
        /// Ends the only event's sequence and lets it go; kept out of the test's own frame so
        /// no stale reference there keeps the event alive.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        WeakReference EndSequence(string sentId, out WeakReference transaction)
        {
            MSMQEvent evt;
            lock (events)
            {
                evt = events[0];
                events.Clear();
            }
            Assert.Equal(sentId, evt.MessageId);
            evt.Terminate(eventContext, EndCode.EndSequence, logger);
            Assert.Equal(MessageQueueTransactionStatus.Pending, evt.Transaction.Status);
            transaction = new WeakReference(evt.Transaction);
            return new WeakReference(evt);
        }

        /// <summary>
        /// Committed once collected: the generator drops a transaction only when it has ended.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        static MessageQueueTransactionStatus StatusOf(WeakReference weak)
        {
            MessageQueueTransaction transaction = (MessageQueueTransaction)weak.Target;
            return transaction == null ? MessageQueueTransactionStatus.Committed : transaction.Status;
        }

        string[] Send(int count)
        {
            string[] ids = new string[count];
            for (int i = 0; i < count; i++)
            {
                Message message = new Message("message " + i);
                queue.Send(message);
                ids[i] = message.Id;
            }
            return ids;
        }

        void Start(string action, Action<MSMQEvent> onEvent = null)
        {
            StartOn(path, action, onEvent);
        }

        void StartOn(string queueName, string action, Action<MSMQEvent> onEvent)
        {
            Settings settings = new Settings { { "queueName", queueName }, { "action", action }, { "delayPooling", Delay.ToString() }, { "data", "payload" } };
            generator = new MSMQGenerator();
            generator.Initialize(new GeneratorContext("svc", "gen", settings, logger, EventPriority.Normal));
            generator.NewEvent += (sender, e) =>
            {
                if (onEvent != null)
                    onEvent((MSMQEvent)e);
                else
                    lock (events) events.Add((MSMQEvent)e);
            };
            runner = new Thread(generator.Run);
            runner.Start();
        }

        void Stop()
        {
            generator.Stop();
            Assert.True(runner.Join(10 * Delay), "Run did not end after Stop");
        }

        int Count()
        {
            lock (events) return events.Count;
        }

        static bool WaitFor(Func<bool> condition)
        {
            for (int i = 0; i < 100 && !condition(); i++)
                Thread.Sleep(Delay);
            return condition();
        }

        class Settings : Dictionary<string, string>, IInitialization
        {
            public Settings() : base(StringComparer.OrdinalIgnoreCase) { }

            public string GetAttribute(string name)
            {
                string value;
                return TryGetValue(name, out value) ? value : null;
            }
        }

        class RecordingLogger : ILogger
        {
            readonly List<string> lines = new List<string>();

            public bool Has(Predicate<string> match)
            {
                lock (lines) return lines.Exists(match);
            }

            public void Initialize(LoggerContext ctx) { }
            public void Write(LoggerLevel level, string message) { Add(level, message); }
            public void Write(LoggerLevel level, string message, int messageId) { Add(level, message); }
            public void Write(LoggerLevel level, string message, int messageId, int category) { Add(level, message); }
            public void Write(LoggerLevel level, string message, int messageId, int category, byte[] data) { Add(level, message); }
            public void Write(LoggerLevel level, string message, Exception ex) { Add(level, message + " : " + ex.Message); }
            public void Write(LoggerLevel level, string message, int messageId, Exception ex) { Add(level, message + " : " + ex.Message); }
            public void Write(LoggerLevel level, string message, int messageId, int category, Exception ex) { Add(level, message + " : " + ex.Message); }

            void Add(LoggerLevel level, string message)
            {
                lock (lines) lines.Add(level + " " + message);
            }
        }
    }
}
