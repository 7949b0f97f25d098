/*
 * A WinForms user control that collects a repeat pattern (daily, weekly, monthly or yearly) and an
 * end condition, and turns them into an encoded rule string through a Recurrence object. Load
 * stacks the four frequency panels in one spot, fills the six drop-down lists from three private
 * enums as name/number pairs, and sets the initial enabled states. The radio-button handlers then
 * show only the panel for the checked frequency and enable only the inputs of the chosen
 * sub-option. GetRule reads every control at call time, so visibility and enabled states only
 * guide the user; the Checked radio buttons decide what gets encoded.
 */
using System;
using System.Collections.Generic;
using System.Windows.Forms;
using DorsaNia.Components;

namespace RecurrenceCoding
{
    public partial class SimpleRecurrence : UserControl
    {
        /// <summary>
        /// Choices for the day-type drop-downs. Each value becomes a list item's Value and is cast
        /// back in GetRule, so the numbering here drives both the list order and the switch in
        /// GetRule. Underscores become spaces for display, so Weekend_Day shows as "Weekend Day".
        /// </summary>
        private enum MonthlyDayType
        {
            Day = 1,
            Workday,
            Weekend_Day,
            Monday,
            Tuesday,
            Wednesday,
            Thursday,
            Friday,
            Saturday,
            Sunday
        }

        /// <summary>
        /// Ordinal that GetRule uses either as a day-of-month number or as a set position. Last is
        /// -1, and Enum.GetValues orders values by unsigned magnitude, so -1 sorts after Fourth.
        /// The list therefore reads First to Fourth, then Last, with First at index 0.
        /// </summary>
        private enum MonthlyDayPosition
        {
            First = 1,
            Second,
            Third,
            Fourth,
            Last = -1
        }

        /// <summary>
        /// Month numbers 1 to 12, which GetRule adds to ByMonth.
        /// </summary>
        private enum Month
        {
            January = 1, February, March, April, May, June, July, August, September, October, November, December
        }


        public SimpleRecurrence()
        {
            InitializeComponent();
        }

        /// <summary>
        /// Runs once when the control loads. In the designer layout the weekly, monthly and yearly
        /// panels sit lower down; this moves each onto the daily panel's corner, so whichever panel
        /// is visible appears in the same place.
        /// </summary>
        private void SimpleRecurrence_Load(object sender, EventArgs e)
        {
            plWeekly.Left = plDaily.Left;
            plWeekly.Top = plDaily.Top;

            plMonthly.Left = plDaily.Left;
            plMonthly.Top = plDaily.Top;

            plYearly.Left = plDaily.Left;
            plYearly.Top = plDaily.Top;

            // Items are KeyValuePair<string,int>, so each list shows the Key (the enum name),
            // while GetRule casts SelectedItem back and reads Value.
            cbMonthlyDayPosition.ValueMember = "Value";
            cbMonthlyDayPosition.DisplayMember = "Key";

            cbMonthlyDayType.ValueMember = "Value";
            cbMonthlyDayType.DisplayMember = "Key";

            cbYearlyMonth1.ValueMember = "Value";
            cbYearlyMonth1.DisplayMember = "Key";

            cbYearlyMonth2.ValueMember = "Value";
            cbYearlyMonth2.DisplayMember = "Key";

            cbYearlyDayPosition.ValueMember = "Value";
            cbYearlyDayPosition.DisplayMember = "Key";

            cbYearlyDayType.ValueMember = "Value";
            cbYearlyDayType.DisplayMember = "Key";

            // One item serves both lists of each pair. KeyValuePair is a struct, so each Items.Add
            // boxes its own copy.
            KeyValuePair<string, int> item;
            foreach (MonthlyDayPosition position in Enum.GetValues(typeof(MonthlyDayPosition)))
            {
                item = new KeyValuePair<string, int>(position.ToString().Replace('_', ' '), (int)position);
                cbMonthlyDayPosition.Items.Add(item);
                cbYearlyDayPosition.Items.Add(item);
            }
            // Selecting index 0 avoids a null SelectedItem; unboxing null in GetRule's casts would
            // throw NullReferenceException.
            cbMonthlyDayPosition.SelectedIndex = 0;
            cbYearlyDayPosition.SelectedIndex = 0;


            foreach (MonthlyDayType dayType in Enum.GetValues(typeof(MonthlyDayType)))
            {
                item = new KeyValuePair<string, int>(dayType.ToString().Replace('_', ' '), (int)dayType);
                cbMonthlyDayType.Items.Add(item);
                cbYearlyDayType.Items.Add(item);
            }
            cbMonthlyDayType.SelectedIndex = 0;
            cbYearlyDayType.SelectedIndex = 0;

            foreach (Month month in Enum.GetValues(typeof(Month)))
            {
                item = new KeyValuePair<string, int>(month.ToString().Replace('_', ' '), (int)month);
                cbYearlyMonth1.Items.Add(item);
                cbYearlyMonth2.Items.Add(item);
            }
            cbYearlyMonth1.SelectedIndex = 0;
            cbYearlyMonth2.SelectedIndex = 0;

            // Applies enabled states for the designer defaults (day-number options and No end
            // checked). The daily panel is already the only visible one, so ShowRecurrencePanel is
            // not called here.
            CheckMonthly();
            CheckYearly();
            CheckRecurrenceEnd();
        }

        #region Frequence

        /// <summary>
        /// All four frequency buttons call ShowRecurrencePanel. Switching fires the handler of both
        /// the unchecked and the newly checked button, and the second call just recomputes the same
        /// result.
        /// </summary>
        private void rbWeekly_CheckedChanged(object sender, EventArgs e)
        {
            ShowRecurrencePanel();
        }

        private void rbDaily_CheckedChanged(object sender, EventArgs e)
        {
            ShowRecurrencePanel();
        }

        private void rbMonthly_CheckedChanged(object sender, EventArgs e)
        {
            ShowRecurrencePanel();
        }

        private void rbYearly_CheckedChanged(object sender, EventArgs e)
        {
            ShowRecurrencePanel();
        }

        /// <summary>
        /// Hides all four panels, then shows the one for the checked button. The frequency buttons
        /// share one container, so at most one of them is checked.
        /// </summary>
        private void ShowRecurrencePanel()
        {
            plDaily.Visible = false;
            plMonthly.Visible = false;
            plWeekly.Visible = false;
            plYearly.Visible = false;
            if (rbDaily.Checked == true)
            {
                plDaily.Visible = true;
            }
            if (rbMonthly.Checked == true)
            {
                plMonthly.Visible = true;
            }
            if (rbWeekly.Checked == true)
            {
                plWeekly.Visible = true;
            }
            if (rbYearly.Checked == true)
            {
                plYearly.Visible = true;
            }
        }
        #endregion

        /// <summary>
        /// Builds the rule from the current control values, whether or not an input is enabled, and
        /// returns Recurrence.Encode's string. Convert.ToInt32 throws FormatException on empty or
        /// non-numeric text and OverflowException beyond Int32 range, and nothing here catches
        /// either.
        /// </summary>
        public string GetRule()
        {
            Recurrence rec = new Recurrence();

            rec.Reset();
            if (rbDaily.Checked == true)
            {
                rec.Frequence = RecurrenceFrequence.DAILY;
                rec.Interval = Convert.ToInt32(txtDay.Text);
            }
            else if (rbMonthly.Checked == true)
            {
                rec.Frequence = RecurrenceFrequence.MONTHLY;
                // Day-number option: the interval comes from the every-N-months box and the day of
                // month from the first box. For example, day 15 every 2 months gives Interval 2
                // and ByMonthDay 15.
                if (rbMonthlyEveryDay.Checked == true)
                {
                    rec.Interval = Convert.ToInt32(txtMonthEveryDay.Text);
                    rec.ByMonthDay.Add(Convert.ToInt32(txtMonthlyByDay.Text));
                }
                else
                {
                    rec.Interval = Convert.ToInt32(txtMonthByPosition.Text);
                    // pos is 1 to 4, or -1 for Last.
                    KeyValuePair<string, int> position = (KeyValuePair<string, int>)cbMonthlyDayPosition.SelectedItem;
                    int pos = position.Value;
                    KeyValuePair<string, int> itemType = (KeyValuePair<string, int>)cbMonthlyDayType.SelectedItem;
                    MonthlyDayType type = (MonthlyDayType)itemType.Value;
                    switch (type)
                    {
                        // Plain day: the position is used as a day-of-month, so Second adds 2 and
                        // Last adds -1.
                        case MonthlyDayType.Day:
                            rec.ByMonthDay.Add(pos);
                            break;
                        // Workday: all five weekdays go into ByDay with no position, and pos goes
                        // into BySetPos to pick one entry from that set. For example, Last gives
                        // BySetPos -1.
                        case MonthlyDayType.Workday:
                            rec.ByDay.Add(new RecurrenceListWeekDayItem(DayOfWeek.Monday));
                            rec.ByDay.Add(new RecurrenceListWeekDayItem(DayOfWeek.Tuesday));
                            rec.ByDay.Add(new RecurrenceListWeekDayItem(DayOfWeek.Wednesday));
                            rec.ByDay.Add(new RecurrenceListWeekDayItem(DayOfWeek.Thursday));
                            rec.ByDay.Add(new RecurrenceListWeekDayItem(DayOfWeek.Friday));
                            rec.BySetPos.Add(pos);
                            break;
                        // Weekend day follows the same pattern as Workday, using Saturday and
                        // Sunday as the set.
                        case MonthlyDayType.Weekend_Day:
                            rec.ByDay.Add(new RecurrenceListWeekDayItem(DayOfWeek.Saturday));
                            rec.ByDay.Add(new RecurrenceListWeekDayItem(DayOfWeek.Sunday));
                            rec.BySetPos.Add(pos);
                            break;
                        // Named weekday: the position is attached to the weekday item itself
                        // rather than to BySetPos. For example, Third Monday passes (Monday, 3).
                        case MonthlyDayType.Monday:
                            rec.ByDay.Add(new RecurrenceListWeekDayItem(DayOfWeek.Monday, pos));
                            break;
                        case MonthlyDayType.Tuesday:
                            rec.ByDay.Add(new RecurrenceListWeekDayItem(DayOfWeek.Tuesday, pos));
                            break;
                        case MonthlyDayType.Wednesday:
                            rec.ByDay.Add(new RecurrenceListWeekDayItem(DayOfWeek.Wednesday, pos));
                            break;
                        case MonthlyDayType.Thursday:
                            rec.ByDay.Add(new RecurrenceListWeekDayItem(DayOfWeek.Thursday, pos));
                            break;
                        case MonthlyDayType.Friday:
                            rec.ByDay.Add(new RecurrenceListWeekDayItem(DayOfWeek.Friday, pos));
                            break;
                        case MonthlyDayType.Saturday:
                            rec.ByDay.Add(new RecurrenceListWeekDayItem(DayOfWeek.Saturday, pos));
                            break;
                        case MonthlyDayType.Sunday:
                            rec.ByDay.Add(new RecurrenceListWeekDayItem(DayOfWeek.Sunday, pos));
                            break;
                    }
                }
            }
            else if (rbWeekly.Checked == true)
            {
                // Each checked box adds one weekday, in Monday-to-Sunday order. With no box
                // checked, ByDay stays empty. Monday starts checked from the designer.
                rec.Frequence = RecurrenceFrequence.WEEKLY;
                rec.Interval = Convert.ToInt32(txtWeek.Text);

                if (chkMonday.Checked == true)
                {
                    rec.ByDay.Add(new RecurrenceListWeekDayItem(DayOfWeek.Monday));
                }
                if (chkTuesday.Checked == true)
                {
                    rec.ByDay.Add(new RecurrenceListWeekDayItem(DayOfWeek.Tuesday));
                }
                if (chkWednesday.Checked == true)
                {
                    rec.ByDay.Add(new RecurrenceListWeekDayItem(DayOfWeek.Wednesday));
                }
                if (chkThursday.Checked == true)
                {
                    rec.ByDay.Add(new RecurrenceListWeekDayItem(DayOfWeek.Thursday));
                }
                if (chkFriday.Checked == true)
                {
                    rec.ByDay.Add(new RecurrenceListWeekDayItem(DayOfWeek.Friday));
                }
                if (chkSaturday.Checked == true)
                {
                    rec.ByDay.Add(new RecurrenceListWeekDayItem(DayOfWeek.Saturday));
                }
                if (chkSunday.Checked == true)
                {
                    rec.ByDay.Add(new RecurrenceListWeekDayItem(DayOfWeek.Sunday));
                }
            }
            else if (rbYearly.Checked == true)
            {
                // Fixed date each year: one month from cbYearlyMonth1 and one day number. For
                // example, March 10 gives ByMonth 3 and ByMonthDay 10. No interval is set on this
                // path.
                if (rbYearlyEveryDay.Checked == true)
                {
                    rec.Frequence = RecurrenceFrequence.YEARLY;
                    KeyValuePair<string, int> monthKP = (KeyValuePair<string, int>)cbYearlyMonth1.SelectedItem;
                    rec.ByMonth.Add(monthKP.Value);
                    rec.ByMonthDay.Add(Convert.ToInt32(txtYearlyDay.Text));
                }
                else
                {
                    // The positional yearly choice is encoded with monthly frequency. The switch
                    // below mirrors the monthly one, with the same position and type meanings.
                    rec.Frequence = RecurrenceFrequence.MONTHLY;
                    KeyValuePair<string, int> position = (KeyValuePair<string, int>)cbYearlyDayPosition.SelectedItem;
                    int pos = position.Value;
                    KeyValuePair<string, int> itemType = (KeyValuePair<string, int>)cbYearlyDayType.SelectedItem;
                    MonthlyDayType type = (MonthlyDayType)itemType.Value;
                    switch (type)
                    {
                        case MonthlyDayType.Day:
                            rec.ByMonthDay.Add(pos);
                            break;
                        case MonthlyDayType.Workday:
                            rec.ByDay.Add(new RecurrenceListWeekDayItem(DayOfWeek.Monday));
                            rec.ByDay.Add(new RecurrenceListWeekDayItem(DayOfWeek.Tuesday));
                            rec.ByDay.Add(new RecurrenceListWeekDayItem(DayOfWeek.Wednesday));
                            rec.ByDay.Add(new RecurrenceListWeekDayItem(DayOfWeek.Thursday));
                            rec.ByDay.Add(new RecurrenceListWeekDayItem(DayOfWeek.Friday));
                            rec.BySetPos.Add(pos);
                            break;
                        case MonthlyDayType.Weekend_Day:
                            rec.ByDay.Add(new RecurrenceListWeekDayItem(DayOfWeek.Saturday));
                            rec.ByDay.Add(new RecurrenceListWeekDayItem(DayOfWeek.Sunday));
                            rec.BySetPos.Add(pos);
                            break;
                        case MonthlyDayType.Monday:
                            rec.ByDay.Add(new RecurrenceListWeekDayItem(DayOfWeek.Monday, pos));
                            break;
                        case MonthlyDayType.Tuesday:
                            rec.ByDay.Add(new RecurrenceListWeekDayItem(DayOfWeek.Tuesday, pos));
                            break;
                        case MonthlyDayType.Wednesday:
                            rec.ByDay.Add(new RecurrenceListWeekDayItem(DayOfWeek.Wednesday, pos));
                            break;
                        case MonthlyDayType.Thursday:
                            rec.ByDay.Add(new RecurrenceListWeekDayItem(DayOfWeek.Thursday, pos));
                            break;
                        case MonthlyDayType.Friday:
                            rec.ByDay.Add(new RecurrenceListWeekDayItem(DayOfWeek.Friday, pos));
                            break;
                        case MonthlyDayType.Saturday:
                            rec.ByDay.Add(new RecurrenceListWeekDayItem(DayOfWeek.Saturday, pos));
                            break;
                        case MonthlyDayType.Sunday:
                            rec.ByDay.Add(new RecurrenceListWeekDayItem(DayOfWeek.Sunday, pos));
                            break;
                    }
                    // The month is added after the day rules, and it comes from the second month
                    // list, not from cbYearlyMonth1.
                    KeyValuePair<string, int> monthKP = (KeyValuePair<string, int>)cbYearlyMonth2.SelectedItem;
                    rec.ByMonth.Add(monthKP.Value);

                }
            }



            // End condition: Count comes from the text box, or Until from the date picker
            // (including its time of day). With No end checked, neither is set. txtRecurrenceCount
            // starts empty with MaxLength 3, so choosing After without typing a number throws from
            // Convert.ToInt32.
            if (rbRecurrenceCount.Checked == true)
            {
                rec.Count = Convert.ToInt32(txtRecurrenceCount.Text);
            }
            else if (rbRecurrenceUntil.Checked == true)
            {
                rec.Until = dtRecurrenceUntil.Value;
            }

            return rec.Encode();
        }

        #region Monthly
        private void rbMonthlyEveryDay_CheckedChanged(object sender, EventArgs e)
        {
            CheckMonthly();
        }

        /// <summary>
        /// Enables either the day-number inputs or the position inputs, never both.
        /// rbMonthlyByPosition has no handler of its own, but checking it unchecks
        /// rbMonthlyEveryDay, whose CheckedChanged then runs this.
        /// </summary>
        private void CheckMonthly()
        {
            if (rbMonthlyEveryDay.Checked == true)
            {
                txtMonthlyByDay.Enabled = true;
                txtMonthEveryDay.Enabled = true;
                cbMonthlyDayPosition.Enabled = false;
                cbMonthlyDayType.Enabled = false;
                txtMonthByPosition.Enabled = false;
            }
            else
            {
                txtMonthlyByDay.Enabled = false;
                txtMonthEveryDay.Enabled = false;
                cbMonthlyDayPosition.Enabled = true;
                cbMonthlyDayType.Enabled = true;
                txtMonthByPosition.Enabled = true;
            }
        }
        #endregion

        #region Yearly
        private void rbYearlyEveryDay_CheckedChanged(object sender, EventArgs e)
        {
            CheckYearly();
        }

        /// <summary>
        /// Same switch for the yearly panel: the month-and-day inputs, or the position, type and
        /// second-month inputs. rbYearlyByPosition relies on rbYearlyEveryDay's handler firing when
        /// it is unchecked.
        /// </summary>
        private void CheckYearly()
        {
            if (rbYearlyEveryDay.Checked == true)
            {
                txtYearlyDay.Enabled = true;
                cbYearlyMonth1.Enabled = true;
                cbYearlyDayPosition.Enabled = false;
                cbYearlyDayType.Enabled = false;
                cbYearlyMonth2.Enabled = false;
            }
            else
            {
                txtYearlyDay.Enabled = false;
                cbYearlyMonth1.Enabled = false;
                cbYearlyDayPosition.Enabled = true;
                cbYearlyDayType.Enabled = true;
                cbYearlyMonth2.Enabled = true;
            }
        }
        #endregion



        private void rbRecurrenceNoEnd_CheckedChanged(object sender, EventArgs e)
        {
            CheckRecurrenceEnd();
        }

        private void rbRecurrenceUntil_CheckedChanged(object sender, EventArgs e)
        {
            CheckRecurrenceEnd();
        }

        /// <summary>
        /// Disables both end inputs, then re-enables the one for the checked option.
        /// rbRecurrenceCount has no handler; selecting it unchecks No end or Until, whose handler
        /// runs this and enables the count box.
        /// </summary>
        private void CheckRecurrenceEnd()
        {
            dtRecurrenceUntil.Enabled = false;
            txtRecurrenceCount.Enabled = false;
            if (rbRecurrenceUntil.Checked == true)
            {
                dtRecurrenceUntil.Enabled = true;
            }
            else if (rbRecurrenceCount.Checked == true)
            {
                txtRecurrenceCount.Enabled = true;
            }
        }

    }
}
