/*
 * Raises an event at each occurrence of a recurrence rule until the rule runs out or a stop is
 * requested. Initialize decodes the mandatory rule and takes an optional start date that defaults
 * to the current time. Run then loops: compute the next date, wait for it, and raise an event
 * carrying the rule, start and data.
 */
using System;

using DorsaNia.API;

namespace DorsaNia.Components {
    public class RecurrenceGenerator : BaseGenerator {

        private string rule;
        private string data;
        private DateTime start;

        private Recurrence recurrence;

        public override void Initialize(GeneratorContext ctx) {
            string value;

            base.Initialize(ctx);

            this.rule = this.context.Initialization.GetAttribute("rule");
            if (string.IsNullOrEmpty(this.rule)) throw new ArgumentNullException("rule", "RecurrenceGenerator " + this.context.Name + " must have a rule attribut");

            this.recurrence = new Recurrence();
            this.recurrence.Decode(this.rule);

            this.data = this.context.Initialization.GetAttribute("data");

            value = this.context.Initialization.GetAttribute("start");
            // start is parsed by RecurrenceDateTime.ToDateTime. Without a start setting, the time
            // of Initialize is used, not the time Run begins.
            if (!string.IsNullOrEmpty(value)) start = RecurrenceDateTime.ToDateTime(value);
            else start = DateTime.Now;

            this.context.Logger.Write(LoggerLevel.Information, "RecurrenceGenerator " + this.context.Name + " initialized");

        }

        public override void Run() {
            TimeSpan delay;
            // next begins at start and is then replaced by each computed occurrence.
            DateTime? next = new Nullable<DateTime>(start);

            this.context.Logger.Write(LoggerLevel.Information, "RecurrenceGenerator " + this.context.Name + " started");

            while (!this.MustStop) {

                try {

                    if (next.HasValue) {
                        // Rules bounded by Count or Until are computed from the original start
                        // together with the last occurrence; unbounded rules pass the last
                        // occurrence as both arguments.
                        if (this.recurrence.Count.HasValue || this.recurrence.Until.HasValue)
                            next = this.recurrence.GetNextDate(this.start, next.Value);
                        else next = this.recurrence.GetNextDate(next.Value, next.Value);

                        if(next.HasValue) {
                            // The delay is measured against the clock at this moment. A true
                            // result from WaitStop ends the loop without raising an event.
                            delay = next.Value - DateTime.Now;
                            if (this.WaitStop(delay)) break;
                        }
                    }

                    // A rule with no further date ends Run.
                    if (!next.HasValue) {
                        this.context.Logger.Write(LoggerLevel.Debug, "RecurrenceGenerator " + this.context.Name + " no more occurence");
                        break;
                    }
                } catch (Exception ex) {
                    // No event is raised for an occurrence that could not be computed or waited
                    // for: one already past, whose negative delay WaitStop refuses, is skipped.
                    this.context.Logger.Write(LoggerLevel.Error, "RecurrenceGenerator " + this.context.Name + " error while waiting", ex);
                    continue;
                }

                this.context.Logger.Write(LoggerLevel.Information, "RecurrenceGenerator " + this.context.Name + " launch an event");
                // Every event carries the same rule, start and data; the occurrence date itself is
                // not passed.
                object[] args = new object[3];
                args[0] = this.rule;
                args[1] = this.start;
                args[2] = this.data;
                RecurrenceEvent e = (RecurrenceEvent)this.context.GetNewGeneratorEvent(typeof(RecurrenceEvent), args);
                this.OnNewEvent(e);
            }
            this.context.Logger.Write(LoggerLevel.Information, "RecurrenceGenerator " + this.context.Name + " stopped");
        }        

    }
}
