/*
 * Builds, once in Initialize, a cyclic list of millisecond delays that spreads numberOfPulse
 * pulses over globalPeriod seconds. The period is cut into numberOfInterval equal intervals, and
 * the pulse counts follow the exponential density lambda*e^(-lambda*x). Initialize reads and
 * clamps the settings, weights each interval with Calculate, scales the weights to whole pulse
 * counts and turns each count into evenly spaced delays. NextDelay then hands the delays out in
 * order and wraps to the start, while Reset restarts the cycle; Initialize must run before
 * NextDelay.
 */
using System;
using System.Collections.Generic;

using DorsaNia.API;

namespace DorsaNia.Components
{
    public class ExponentialCalculator : IPulseCalculator
    {
        /// <summary>
        /// Delays in milliseconds, in the order NextDelay returns them; only Initialize fills this
        /// list.
        /// </summary>
        private List<Int32> arrayDelay;
        /// <summary>
        /// Position of the next delay in arrayDelay; zero by default.
        /// </summary>
        private Int32 index;
        private Int32 globalPeriod;
        private Int32 numberOfPulse;
        private Int32 numberOfInterval;
        private ILogger logger;
        private double lambda;

        public void Initialize(IInitialization initialization, ILogger logger)
        {
            this.logger = logger;
            string globalPeriodString = initialization.GetAttribute("globalPeriod");
            // A missing or unparsable setting falls back to its default here; a parsed value that
            // is not positive is clamped just below.
            if (!Int32.TryParse(globalPeriodString, out this.globalPeriod))
                this.globalPeriod = 60;
            string numberOfIntervalString = initialization.GetAttribute("numberOfInterval");
            if (!Int32.TryParse(numberOfIntervalString, out this.numberOfInterval))
                this.numberOfInterval = 60;
            string numberOfPulseString = initialization.GetAttribute("numberOfPulse");
            if (!Int32.TryParse(numberOfPulseString, out this.numberOfPulse))
                this.numberOfPulse = 100;
            string lambdaString = initialization.GetAttribute("lambda");
            if (!double.TryParse(lambdaString, out this.lambda))
                this.lambda = 0.1;

            // Clamping keeps the divisions by numberOfInterval, by sumValue and by each pulse
            // count away from zero and negative values.
            if (this.globalPeriod <= 0)
                this.globalPeriod = 1;
            if (this.numberOfInterval <= 0)
                this.numberOfInterval = 1;
            if (this.numberOfPulse <= 0)
                this.numberOfPulse = 1;
            if (this.lambda <= 0)
                this.lambda = 0.1;

            this.logger.Write(LoggerLevel.Information, "ExponentialCalculator : globalPeriod=" + this.globalPeriod.ToString() + "s numberOfInterval=" + this.numberOfInterval.ToString() + " numberOfPulse=" + this.numberOfPulse.ToString() + " numberOfPulse=" + this.numberOfPulse.ToString() + " lambda=" + this.lambda.ToString());
            this.arrayDelay = new List<int>();
            List<double> arrayOfValue = new List<double>(this.numberOfInterval);
            Int32 i;
            int value;
            Int32 interval;
            double calculateValue;
            double sumValue = 0;
            Int32 quietDelay = 0;
            // Width of one interval in milliseconds, using integer division: 60 s over 60
            // intervals gives 1000 ms.
            Int32 defaultInterval = (1000 * this.globalPeriod) / this.numberOfInterval;

            // The x passed to Calculate is the interval's end time in whole seconds, truncated by
            // integer division; with globalPeriod 10 and numberOfInterval 60 the first five
            // intervals all get x = 0.
            for (i = 1; i <= this.numberOfInterval; i++)
            {
                value = (i * this.globalPeriod) / this.numberOfInterval;
                calculateValue = Calculate(value);
                arrayOfValue.Add(calculateValue);
                sumValue = sumValue + calculateValue;
            }

            for (i = 0; i < this.numberOfInterval; i++)
            {
                // This interval's share of numberOfPulse, rounded to whole pulses. With the
                // defaults, the first weight 0.1*e^-0.1 ≈ 0.0905 over a total of ≈ 0.948 gives
                // 100*0.0905/0.948 ≈ 9.5, which rounds to 10 pulses.
                value = Convert.ToInt32(Math.Round((arrayOfValue[i] * this.numberOfPulse) / sumValue));
                // An interval that rounds to zero pulses adds its width to quietDelay, so a run of
                // empty intervals becomes one long delay instead of many.
                if (value == 0)
                {
                    quietDelay = quietDelay + defaultInterval;
                }
                else
                {
                    // A pending quiet stretch is emitted as its own delay before the delays of
                    // this interval's pulses.
                    if (quietDelay != 0)
                    {
                        this.logger.Write(LoggerLevel.Information, "ExponentialCalculator : interval between pulse is " + quietDelay.ToString() + "ms and produce 1 pulse in " + quietDelay.ToString() + "ms");
                        this.arrayDelay.Add(quietDelay);
                    }
                    quietDelay = 0;
                    // Integer spacing of the pulses in this interval; the last delay added below
                    // absorbs the remainder, so the interval's delays sum to defaultInterval.
                    interval = defaultInterval / value;
                    
                    this.logger.Write(LoggerLevel.Information, "ExponentialCalculator : interval between pulse is " + interval.ToString() + "ms and produce " + value.ToString() + " pulse in " + defaultInterval.ToString() + "ms");
                    
                    for (Int32 j = 0; j < (value -1); j++)
                    {
                        this.arrayDelay.Add(interval);
                    }
                    // This equals interval + (defaultInterval - interval*value): for 3 pulses in
                    // 1000 ms the delays are 333, 333 and 334.
                    this.arrayDelay.Add((interval + defaultInterval) - (interval * value));
                }
            }
            // Quiet time left after the last interval is appended, so the cycle also covers the
            // trailing empty intervals.
            if (quietDelay != 0)
            {
                this.logger.Write(LoggerLevel.Information, "ExponentialCalculator : interval between pulse is " + quietDelay.ToString() + "ms and produce 1 pulse in " + quietDelay.ToString() + "ms");
                this.arrayDelay.Add(quietDelay);
            }
        }

        public void Reset()
        {
            this.index = 0;
        }

        public int NextDelay()
        {
            // Wrapping at the end makes the sequence repeat for as long as NextDelay is called.
            if (this.index >= this.arrayDelay.Count)
                this.index = 0;
            return this.arrayDelay[this.index++];
        }

        /// <summary>
        /// Exponential density with rate lambda; only the relative sizes matter, because Initialize
        /// normalizes the weights by their sum.
        /// </summary>
        private double Calculate(double x){
            return this.lambda * Math.Exp(-(this.lambda * x));
        }
    }
}
