/*
 * Tests the RecurrenceCoding tool: its Samples.xml samples, run through TestSample, and its
 * FrmRecurrence window, driven by finding controls by name. RunShippedSamples loads the samples,
 * lets a test change them, records each sample's ok flag by title through OnResult, and checks
 * that every sample reported once. The window tests show the form and call Application.DoEvents so
 * it can handle its pending messages, then read or press its controls.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Forms;
using RecurrenceCoding;
using Xunit;

namespace DorsaNia.Tests
{
    // Its window and the console window of ConsoleAndInstallTests share the display: one at a time
    [Collection("Display")]
    public class RecurrenceCodingTests
    {
        private static Dictionary<string, bool> RunShippedSamples(Action<TestSample> change)
        {
            TestSample samples = new TestSample();
            samples.Load("Samples.xml");
            if (change != null)
                change(samples);
            Dictionary<string, bool> outcome = new Dictionary<string, bool>();
            // Dictionary.Add throws on a repeated title, so sample titles must be unique.
            samples.OnResult += (sample, results, resultOk) => outcome.Add(sample.Title, resultOk);
            samples.RunAll();
            Assert.Equal(samples.Samples.Count, outcome.Count);
            return outcome;
        }

        [Fact]
        public void ShippedSamplesAllGiveTheDatesTheRfcLists()
        {
            Dictionary<string, bool> outcome = RunShippedSamples(null);
            Assert.True(outcome.Count >= 5);
            foreach (KeyValuePair<string, bool> result in outcome)
                Assert.True(result.Value, result.Key);
        }

        [Fact]
        public void SampleWithWrongExpectedDatesIsNotOk()
        {
            string title = null;
            Dictionary<string, bool> outcome = RunShippedSamples(samples =>
            {
                SampleRecurrence sample = samples.Samples[0];
                title = sample.Title;
                // Moving the second expected date of the first sample by one day must make that
                // sample fail.
                sample.Dates[1] = sample.Dates[1].AddDays(1);
            });
            Assert.False(outcome[title]);
        }

        [Fact]
        public void FormOpensWithDefaultRuleDecodedAndSamplesListed()
        {
            using (FrmRecurrence form = new FrmRecurrence())
            {
                form.Show();
                Application.DoEvents();
                // Find with true also searches nested controls; [0] fails the test if the control
                // is missing.
                ComboBox samples = (ComboBox)form.Controls.Find("cbSamples", true)[0];
                ComboBox frequence = (ComboBox)form.Controls.Find("cbFrequence", true)[0];
                TextBox count = (TextBox)form.Controls.Find("txtRecurrenceCount", true)[0];
                TestSample shipped = new TestSample();
                shipped.Load("Samples.xml");
                Assert.NotEmpty(shipped.Samples);
                Assert.Equal(shipped.Samples.Count, samples.Items.Count);
                Assert.Equal("DAILY", frequence.SelectedItem.ToString());
                Assert.Equal("10", count.Text);
                form.Close();
            }
        }

        [Fact]
        public void EncodeWithACountThatIsNoNumberSaysSo()
        {
            using (FrmRecurrence form = new FrmRecurrence())
            using (Timer closer = new Timer { Interval = 200 })
            {
                form.Show();
                Application.DoEvents();
                ((RadioButton)form.Controls.Find("rbRecurrenceCount", true)[0]).Checked = true;
                ((TextBox)form.Controls.Find("txtRecurrenceCount", true)[0]).Text = "";
                string shown = null;
                // The message box is modal: it is read and closed from its own message loop
                closer.Tick += (s, e) =>
                {
                    Form box = Application.OpenForms.Cast<Form>().FirstOrDefault(f => f.Text == "Error Encoding");
                    // A tick before the box appears finds nothing and waits for the next tick.
                    if (box == null)
                        return;
                    shown = box.Text;
                    box.Close();
                };
                closer.Start();
                ((Button)form.Controls.Find("butEncode", true)[0]).PerformClick();
                // shown is set only when the box was found, so null here means no error box
                // appeared.
                Assert.Equal("Error Encoding", shown);
                form.Close();
            }
        }
    }
}
