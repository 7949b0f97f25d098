/*
 * Acts as a test receiver. For each event it logs a detail specific to the event's type, then
 * blocks for a random number of whole seconds between minDelay and maxDelay. Initialize reads and
 * orders the two bounds; Run does the logging and waiting on the calling thread.
 */
using System;
using System.Threading;

using DorsaNia.API;

namespace DorsaNia.Components
{
    internal class PlugReceiver : BaseReceiver
    {

        private Int32 minDelay;
        private Int32 maxDelay;
        /// <summary>
        /// Kept across calls, so successive delays come from one random sequence.
        /// </summary>
        private Random rand = new Random();

        public override void Initialize(DorsaNia.API.ReceiverContext ctx)
        {
            base.Initialize(ctx);
            this.minDelay = 0;
            this.maxDelay = 0;
            string minDelayString = this.context.Initialization.GetAttribute("minDelay");
            // TryParse leaves 0 for a missing or bad value, so both bounds default to 0 seconds
            // and the receiver then does not wait.
            Int32.TryParse(minDelayString, out this.minDelay);
            string maxDelayString = this.context.Initialization.GetAttribute("maxDelay");
            Int32.TryParse(maxDelayString, out this.maxDelay);
            // Keeps the range valid for Random.Next, which throws when the lower bound exceeds the
            // upper one.
            if (this.maxDelay < this.minDelay)
                this.maxDelay = this.minDelay;
            this.context.Logger.Write(LoggerLevel.Information, "PlugReceiver " + context.Name + " initialized minDelay=" + this.minDelay.ToString() + " maxDelay=" + this.maxDelay.ToString());
        }

        public override void Run(DorsaNia.API.GeneratorEvent generatorEvent, DorsaNia.API.EventContext eventContext)
        {
            this.context.Logger.Write(LoggerLevel.Information, "PlugReceiver " + context.Name + " start an event : " + generatorEvent.ToString());
            // Types are compared exactly, so a subclass of any of these events falls through to
            // the unknown-type branch.
            if (generatorEvent.GetType() == typeof(TimerEvent))
            {
                this.context.Logger.Write(LoggerLevel.Information, "PlugReceiver " + context.Name + " TimerEvent Delay = " + ((TimerEvent)generatorEvent).Delay.ToString());
            } 
            else if (generatorEvent.GetType() == typeof(FileWatcherEvent))
            {
                this.context.Logger.Write(LoggerLevel.Information, "PlugReceiver " + context.Name + " FileWatcherEvent Name = " + ((FileWatcherEvent)generatorEvent).Name);
            }
            else if (generatorEvent.GetType() == typeof(PulseEvent))
            {
                this.context.Logger.Write(LoggerLevel.Information, "PlugReceiver " + context.Name + " PulseEvent CalculatorType = " + ((PulseEvent)generatorEvent).CalculatorType);
            }
            else if (generatorEvent.GetType() == typeof(ManualEvent))
            {
                this.context.Logger.Write(LoggerLevel.Information, "PlugReceiver " + context.Name + " ManualEvent Identifier = " + ((ManualEvent)generatorEvent).Identifier);
            }
            else if (generatorEvent.GetType() == typeof(MSMQEvent))
            {
                this.context.Logger.Write(LoggerLevel.Information, "PlugReceiver " + context.Name + " MSMQEvent MessageId = " + ((MSMQEvent)generatorEvent).MessageId);
            }
            else if (generatorEvent.GetType() == typeof(RecurrenceEvent))
            {
                this.context.Logger.Write(LoggerLevel.Information, "PlugReceiver " + context.Name + " RecurrenceEvent Rule = " + ((RecurrenceEvent)generatorEvent).Rule);
            }
            else if (generatorEvent.GetType() == typeof(XMLEvent))
            {
                this.context.Logger.Write(LoggerLevel.Information, "PlugReceiver " + context.Name + " XMLEvent Node = " + ((XMLEvent)generatorEvent).Node.OuterXml);
            }
            else if (generatorEvent.GetType() == typeof(RecordEvent))
            {
                // Logs how many records the RecordEvent carries.
                this.context.Logger.Write(LoggerLevel.Information, "PlugReceiver " + context.Name + " DelimitedEvent Record number = " + ((RecordEvent)generatorEvent).Records.Count.ToString());
            }
            else
            {
                this.context.Logger.Write(LoggerLevel.Information, "PlugReceiver " + context.Name + " type of event unknown : " + generatorEvent.GetType().AssemblyQualifiedName);
            }
            // The upper bound is exclusive: minDelay 2 and maxDelay 5 give 2, 3 or 4 seconds, and
            // equal bounds give exactly minDelay.
            Int32 delay = rand.Next(this.minDelay, this.maxDelay);
            this.context.Logger.Write(LoggerLevel.Debug, "PlugReceiver " + context.Name + " waiting " + delay.ToString() + "s");
            // The delay is in seconds, so it is multiplied by 1000 for Thread.Sleep, which blocks
            // the whole Run call.
            Thread.Sleep(1000 * delay);
            this.context.Logger.Write(LoggerLevel.Information, "PlugReceiver " + context.Name + " stop an event : " + generatorEvent.ToString());
        }

		public override void Terminate()
		{
			base.Terminate();
			this.context.Logger.Write(LoggerLevel.Information, "PlugReceiver " + context.Name + " terminated");
		}
	}
}
