/*
 * For an MSMQEvent whose action is Peek, takes the message with that id off its queue; any other
 * event or action does nothing. Initialize and Terminate only delegate to the base class and log.
 */
using System;

using DorsaNia.API;
using System.Messaging;

namespace DorsaNia.Components
{
    internal class MSMQReceiver : BaseReceiver
    {
        public override void Initialize(DorsaNia.API.ReceiverContext ctx)
        {
            base.Initialize(ctx);
            this.context.Logger.Write(LoggerLevel.Information, "MSMQReceiver " + context.Name + " initialized");
        }

        public override void Run(DorsaNia.API.GeneratorEvent generatorEvent, DorsaNia.API.EventContext eventContext)
        {
            MSMQEvent evt = generatorEvent as MSMQEvent;
            if (evt != null)
            {
                if (evt.Action == MSMQGeneratorAction.Peek)
                {
                    MessageQueue queue;
                    // The queue is opened with Receive access for this single call only.
                    queue = new MessageQueue(evt.QueueName, QueueAccessMode.Receive);
                    // Throws if the message is no longer in the queue; the queue is closed all the same.
                    try
                    {
                        // The returned message is not used; the call serves to take it off the
                        // queue.
                        queue.ReceiveById(evt.MessageId);
                    }
                    finally
                    {
                        queue.Close();
                        queue.Dispose();
                    }
                }
            }
        }

		public override void Terminate()
		{
			base.Terminate();
			this.context.Logger.Write(LoggerLevel.Information, "MSMQReceiver " + context.Name + " terminated");
		}
	}
}
