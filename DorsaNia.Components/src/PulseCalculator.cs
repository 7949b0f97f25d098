/*
 * Computes a repeating sequence of delays in milliseconds: a burst of numberOfPulse pulses spread
 * over pulsePeriod seconds, followed by quietPeriod seconds of silence. Initialize builds the
 * whole sequence once, and NextDelay hands it out in order, wrapping around at the end.
 */
using System;
using System.Collections.Generic;

using DorsaNia.API;

namespace DorsaNia.Components {
    public class PulseCalculator : IPulseCalculator {

        private List<int> arrayDelay;
        private int index;
        private int pulsePeriod;
        private int quietPeriod;
        private int numberOfPulse;
        private ILogger logger;

        public void Initialize(IInitialization initialization, ILogger logger) {
            string value;

            this.logger = logger;

            value = initialization.GetAttribute("pulsePeriod");
            // Missing or non-numeric settings fall back to a 40 s pulse period, a 20 s quiet
            // period and 100 pulses.
            if(!Int32.TryParse(value, out this.pulsePeriod)) this.pulsePeriod = 40;

            value = initialization.GetAttribute("quietPeriod");
            if (!Int32.TryParse(value, out this.quietPeriod)) this.quietPeriod = 20;

            value = initialization.GetAttribute("numberOfPulse");
            if (!Int32.TryParse(value, out this.numberOfPulse)) this.numberOfPulse = 100;

            // Seconds become milliseconds before clamping. Negative periods become 0, and a pulse
            // count below 1 becomes 1.
            this.pulsePeriod = 1000 * this.pulsePeriod;
            this.quietPeriod = 1000 * this.quietPeriod;
            if (this.numberOfPulse <= 0) this.numberOfPulse = 1;
            if (this.pulsePeriod < 0) this.pulsePeriod = 0;
            if (this.quietPeriod < 0) this.quietPeriod = 0;

            this.logger.Write(LoggerLevel.Information, "PulseCalculator : numberOfPulse=" + this.numberOfPulse.ToString() + " pulsePeriod=" + this.pulsePeriod.ToString() + "ms quietPeriod=" + this.quietPeriod.ToString() + "ms");

            this.arrayDelay = new List<int>(numberOfPulse);
            // With one pulse per cycle there is a single delay covering both periods, 60000 ms
            // with the default periods.
            if(this.numberOfPulse == 1) {
                logger.Write(LoggerLevel.Information, "PulseCalculator : interval between pulse is " + (this.quietPeriod + this.pulsePeriod).ToString() + "ms");
                this.arrayDelay.Add(this.quietPeriod + this.pulsePeriod);
            } else {
                // n pulses have n-1 gaps, and integer division drops the remainder. The defaults
                // give 99 gaps of 40000/99 = 404 ms (39996 ms in all), then 20000 ms of quiet. A
                // zero pulse period is raised to 1 only in this branch.
                if(this.pulsePeriod == 0) this.pulsePeriod = 1;
                int interval = this.pulsePeriod / (this.numberOfPulse - 1);
                logger.Write(LoggerLevel.Information, "PulseCalculator : interval between pulse is " + interval.ToString() + "ms");
                for (int i = 0; i < this.numberOfPulse - 1; i++) this.arrayDelay.Add(interval);
                this.arrayDelay.Add(this.quietPeriod); 
            }
        }

        public void Reset() {
            this.index = 0;
        }

        public int NextDelay() {
            // Wraps back to the first delay after the quiet delay, so the cycle repeats without a
            // call to Reset.
            if(this.index >= this.arrayDelay.Count) this.index = 0;
            return this.arrayDelay[this.index++];
        }

    }
}
