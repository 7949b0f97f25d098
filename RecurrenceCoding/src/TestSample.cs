using System;
using System.Collections.Generic;
using System.IO;
using System.Xml;

using DorsaNia.Components;

namespace RecurrenceCoding
{
    public delegate void SampleRecurrenceResult(SampleRecurrence sample, List<DateTime> results, bool resultOk);

    /// <summary>
    /// Reads the samples file and checks each rule against the dates it lists.
    /// </summary>
    public class TestSample
    {
        public event SampleRecurrenceResult OnResult;

        private List<SampleRecurrence> samples = new List<SampleRecurrence>();

        public List<SampleRecurrence> Samples
        {
            get { return samples; }
        }

        /// <summary>
        /// A relative name is read from the program's folder. The file holds Sample elements with
        /// Title, RRULE, DTSTART, an optional DTEND and one Date element per expected date.
        /// </summary>
        public void Load(string fileName)
        {
            XmlDocument doc = new XmlDocument();
            doc.Load(Path.Combine(AppDomain.CurrentDomain.BaseDirectory, fileName));

            samples = new List<SampleRecurrence>();
            foreach (XmlElement node in doc.DocumentElement.SelectNodes("Sample"))
            {
                SampleRecurrence sample = new SampleRecurrence();
                sample.Title = node["Title"].InnerText;
                sample.RRULE = node["RRULE"].InnerText;
                sample.DTSTART = ToDate(node["DTSTART"].InnerText);
                if (node["DTEND"] != null)
                    sample.DTEND = ToDate(node["DTEND"].InnerText);
                foreach (XmlElement date in node.SelectNodes("Date"))
                    sample.Dates.Add(ToDate(date.InnerText));
                samples.Add(sample);
            }
        }

        /// <summary>
        /// Raises OnResult once per sample, in file order. Without DTEND the dates run to UNTIL,
        /// or as far as COUNT allows.
        /// </summary>
        public void RunAll()
        {
            foreach (SampleRecurrence sample in samples)
            {
                Recurrence recurrence = new Recurrence();
                recurrence.Decode(sample.RRULE);

                DateTime to;
                if (sample.DTEND != null)
                    to = sample.DTEND.Value;
                else if (recurrence.Until != null)
                    to = recurrence.Until.Value;
                else if (recurrence.Count != null)
                    to = DateTime.MaxValue;
                else throw new InvalidOperationException("Sample '" + sample.Title + "' has no DTEND, COUNT or UNTIL");

                List<DateTime> results = recurrence.GetAllDates(sample.DTSTART, to) ?? new List<DateTime>();

                bool resultOk = results.Count == sample.Dates.Count;
                for (int i = 0; resultOk && i < results.Count; i++)
                    resultOk = results[i] == sample.Dates[i];

                if (OnResult != null)
                    OnResult(sample, results, resultOk);
            }
        }

        private static DateTime ToDate(string value)
        {
            return XmlConvert.ToDateTime(value, XmlDateTimeSerializationMode.Unspecified);
        }
    }
}
