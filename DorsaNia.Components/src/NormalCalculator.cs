/*
 * Precomputes a cyclic list of delays, in milliseconds, that spreads numberOfPulse pulses over
 * globalPeriod seconds along a normal curve centred on mean. Initialize samples the curve at
 * numberOfInterval points and gives each interval a share of the pulses proportional to its
 * sample. It then turns each share into delays. NextDelay hands the list out in order and wraps
 * around, and Reset rewinds it; Initialize must run before NextDelay.
 */
using System;
using System.Collections.Generic;
using DorsaNia.API;

namespace DorsaNia.Components
{
    public class NormalCalculator : IPulseCalculator
    {
        List<Int32> arrayDelay;
        int index;
        int globalPeriod;
        int numberOfPulse;
        int numberOfInterval;
        ILogger logger;
        double mean;
        double deviation;

        public void Initialize(IInitialization initialization, ILogger logger)
        {
            this.logger = logger;

            string text = initialization.GetAttribute("globalPeriod");
            if (Int32.TryParse(text, out globalPeriod) == false)
                globalPeriod = 60; //in seconds
            text = initialization.GetAttribute("numberOfInterval");
            if (Int32.TryParse(text, out numberOfInterval) == false)
                numberOfInterval = 60;
            text = initialization.GetAttribute("numberOfPulse");
            if (Int32.TryParse(text, out numberOfPulse) == false)
                numberOfPulse = 100;
            text = initialization.GetAttribute("mean");
            if (Double.TryParse(text, out mean) == false)
                mean = 30; // value in second
            text = initialization.GetAttribute("deviation");
            if (Double.TryParse(text, out deviation) == false)
                deviation = 6; // value in second

            // Out-of-range values are clamped rather than rejected, so the divisions by
            // numberOfInterval and deviation below never see zero.
            if (globalPeriod <= 0)
                globalPeriod = 1;
            if (numberOfInterval <= 0)
                numberOfInterval = 1;
            if (numberOfPulse <= 0)
                numberOfPulse = 1;
            if (mean < 0)
                mean = 0;
            if (deviation <= 0)
                deviation = 0.1;

            logger.Write(LoggerLevel.Information, "NormalCalculator : globalPeriod=" + globalPeriod.ToString() + "s numberOfInterval=" + numberOfInterval.ToString() + " numberOfPulse=" + numberOfPulse.ToString() +
                " numberOfPulse=" + numberOfPulse.ToString() + " mean=" + mean.ToString() + " deviation=" + deviation.ToString());

            arrayDelay = new List<int>();
            List<double> tmpList = new List<double>(numberOfInterval);
            double sum = 0;
            for (int j = 1; j <= numberOfInterval; j++)
            {
                // Integer division puts sample points on whole seconds; with the defaults (60 s,
                // 60 intervals), x runs 1..60.
                int x = j * globalPeriod / numberOfInterval;
                double result = Calculate(x);
                tmpList.Add(result);
                sum += result;
            }

            int sleepTmp = 0;
            // Length of one interval in ms, 1000 with the defaults.
            int sleepDelay = 1000 * globalPeriod / numberOfInterval;

            for (int i = 0; i < numberOfInterval; i++)
            {
                // Share of pulses for this interval, rounded, so the total may differ slightly
                // from numberOfPulse. With the defaults, sum is close to 1 and the peak sample at
                // x=30 is about 0.0665, giving 7 pulses.
                int numberPulseForInterval = (int)Math.Round(tmpList[i] * numberOfPulse / sum);

                // Intervals with no pulse add their length to sleepTmp, which is emitted as one
                // long delay before the next pulse or at the end.
                if (numberPulseForInterval == 0)
                    sleepTmp += sleepDelay;
                else
                {
                    if (sleepTmp != 0)
                    {
                        logger.Write(LoggerLevel.Information, "NormalCalculator : interval between pulse is " + sleepTmp.ToString() + "ms and produce 1 pulse in " + sleepTmp.ToString() + "ms");
                        arrayDelay.Add(sleepTmp);
                    }

                    sleepTmp = 0;

                    int delay = sleepDelay / numberPulseForInterval;
                    logger.Write(LoggerLevel.Information, "NormalCalculator : interval between pulse is " + delay.ToString() + "ms and produce " + numberPulseForInterval.ToString() + " pulse in " + sleepDelay.ToString() + "ms");
                    for (int k = 0; k < numberPulseForInterval - 1; k++)
                        arrayDelay.Add(delay);
                    // The last delay takes the remainder so the interval adds up exactly: 7 pulses
                    // in 1000 ms give six delays of 142 and one of 148.
                    arrayDelay.Add(delay + sleepDelay - delay * numberPulseForInterval);
                }
            }

            // Trailing empty intervals still count toward the period. If every share rounds to
            // zero, the list is a single delay covering the whole period.
            if (sleepTmp != 0)
            {
                logger.Write(LoggerLevel.Information, "NormalCalculator : interval between pulse is " + sleepTmp.ToString() + "ms and produce 1 pulse in " + sleepTmp.ToString() + "ms");
                arrayDelay.Add(sleepTmp);
            }
        }


        public void Reset()
        {
            index = 0;
        }

        public int NextDelay()
        {
            // Wrapping makes the sequence repeat every period.
            if (index >= arrayDelay.Count)
                index = 0;

            return arrayDelay[index++];
        }

        /// <summary>
        /// Normal probability density at x for the configured mean and deviation, both in seconds.
        /// </summary>
        private double Calculate(double x)
        {
            return Math.Exp(-(x - mean) * (x - mean) / (2 * deviation * deviation)) / (Math.Sqrt(2 * Math.PI) * deviation);
        }
    }
}
