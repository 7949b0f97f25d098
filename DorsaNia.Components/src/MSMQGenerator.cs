using System;
using System.Collections.Generic;
using System.Messaging;
using DorsaNia.API;

namespace DorsaNia.Components
{
    /// <summary>
    /// Polls a message queue and raises an MSMQEvent per message: with Peek the head message,
    /// once, left in the queue for a receiver to remove; with Receive each message, taken inside a
    /// transaction that the event keeps pending.
    /// </summary>
    public class MSMQGenerator : BaseGenerator
    {
        private string queueName;
        private MSMQGeneratorAction action;
        private int delayPooling = 1000;
        private string data;

        /// <summary>
        /// Id of the last message raised by Peek, so a message still at the head is not raised
        /// again.
        /// </summary>
        private string lastPeekedId;

        /// <summary>
        /// Transactions handed to events. They are kept here until the event commits or aborts
        /// them, then disposed: under Mono's RabbitMQ provider a transaction's channel also holds
        /// the other messages delivered to it, and only closing the channel gives them back.
        /// Keeping them referenced also stops a transaction from being finalized (and its
        /// channel closed) before the event's finalizer commits it.
        /// </summary>
        private List<MessageQueueTransaction> transactions = new List<MessageQueueTransaction>();

        /// <summary>
        /// Only queueName is mandatory. A missing action means Peek; a missing or unparsable
        /// delayPooling keeps one second.
        /// </summary>
        public override void Initialize(GeneratorContext ctx)
        {
            base.Initialize(ctx);

            queueName = context.Initialization.GetAttribute("queueName");
            if (String.IsNullOrEmpty(queueName))
                throw new ArgumentNullException("queueName", "setting 'queueName' is mandatory for MSMQGenerator " + context.Name);

            string text = context.Initialization.GetAttribute("action");
            if (String.IsNullOrEmpty(text) == false)
            {
                try
                {
                    action = (MSMQGeneratorAction)Enum.Parse(typeof(MSMQGeneratorAction), text, true);
                }
                catch (Exception ex)
                {
                    throw new ArgumentOutOfRangeException("value for setting 'action' is incorrect for MSMQGenerator " + context.Name, ex);
                }
            }

            text = context.Initialization.GetAttribute("delayPooling");
            int delay;
            if (Int32.TryParse(text, out delay) == true)
                delayPooling = delay;

            data = context.Initialization.GetAttribute("data");

            context.Logger.Write(LoggerLevel.Information, "MSMQGenerator " + context.Name + " initialized");
        }

        public override void Run()
        {
            context.Logger.Write(LoggerLevel.Information, "MSMQGenerator " + context.Name + " started");
            MessageQueue queue = new MessageQueue(queueName, QueueAccessMode.Receive);
            while (!MustStop)
            {
                bool raised = false;
                try
                {
                    ReleaseTransactions();
                    if (action == MSMQGeneratorAction.Peek)
                        raised = PeekMessage(queue);
                    else
                        raised = ReceiveMessage(queue);
                }
                catch (MessageQueueException ex)
                {
                    // Peek and Receive throw this when no message came within the delay.
                    context.Logger.Write(LoggerLevel.Debug, "MSMQGenerator " + context.Name + " no message read on " + queueName + " : " + ex.Message);
                }
                catch (Exception ex)
                {
                    context.Logger.Write(LoggerLevel.Error, "MSMQGenerator " + context.Name + " error while polling " + queueName, ex);
                }

                // After an event the next message is read at once; otherwise the next poll waits
                // one delay, and a stop registered meanwhile ends the loop.
                if (raised)
                    continue;
                try
                {
                    if (WaitStop(delayPooling))
                        break;
                }
                catch (Exception ex)
                {
                    context.Logger.Write(LoggerLevel.Error, "MSMQGenerator " + context.Name + " error while waiting", ex);
                }
            }
            try
            {
                // Transactions still pending belong to events not yet ended; they stay open.
                ReleaseTransactions();
                queue.Close();
                queue.Dispose();
            }
            catch (Exception ex)
            {
                context.Logger.Write(LoggerLevel.Error, "MSMQGenerator " + context.Name + " error while closing " + queueName, ex);
            }
            context.Logger.Write(LoggerLevel.Information, "MSMQGenerator " + context.Name + " stopped");
        }

        public override void Stop()
        {
            base.Stop();
            context.Logger.Write(LoggerLevel.Information, "MSMQGenerator " + context.Name + " stop registered");
        }

        /// <summary>
        /// Raises the head message unless it is the one raised last time.
        /// </summary>
        private bool PeekMessage(MessageQueue queue)
        {
            Message message = queue.Peek(TimeSpan.FromMilliseconds(delayPooling));
            if (message.Id == lastPeekedId)
                return false;
            lastPeekedId = message.Id;
            RaiseEvent(message, null);
            return true;
        }

        /// <summary>
        /// Receives one message inside a new transaction and raises it with the transaction still
        /// pending; the transaction is disposed at once if nothing was received.
        /// </summary>
        private bool ReceiveMessage(MessageQueue queue)
        {
            Message message;
            MessageQueueTransaction transaction = new MessageQueueTransaction();
            try
            {
                transaction.Begin();
                message = queue.Receive(TimeSpan.FromMilliseconds(delayPooling), transaction);
            }
            catch
            {
                transaction.Dispose();
                throw;
            }
            transactions.Add(transaction);
            RaiseEvent(message, transaction);
            return true;
        }

        private void RaiseEvent(Message message, MessageQueueTransaction transaction)
        {
            context.Logger.Write(LoggerLevel.Information, "MSMQGenerator " + context.Name + " launch an event");
            MSMQEvent evt = (MSMQEvent)context.GetNewGeneratorEvent(typeof(MSMQEvent),
                new object[] { queueName, action, delayPooling, message.Id, message, transaction, data });
            OnNewEvent(evt);
        }

        /// <summary>
        /// Disposes the transactions their events have committed or aborted.
        /// </summary>
        private void ReleaseTransactions()
        {
            transactions.RemoveAll(delegate(MessageQueueTransaction transaction)
            {
                if (transaction.Status == MessageQueueTransactionStatus.Pending)
                    return false;
                transaction.Dispose();
                return true;
            });
        }
    }
}
