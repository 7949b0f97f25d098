namespace RecurrenceCoding
{
    partial class SimpleRecurrence
    {
        private System.ComponentModel.IContainer components = null;

        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        #region Component Designer generated code

        private void InitializeComponent()
        {
            this.rbDaily = new System.Windows.Forms.RadioButton();
            this.rbWeekly = new System.Windows.Forms.RadioButton();
            this.rbMonthly = new System.Windows.Forms.RadioButton();
            this.rbYearly = new System.Windows.Forms.RadioButton();
            this.plDaily = new System.Windows.Forms.Panel();
            this.label2 = new System.Windows.Forms.Label();
            this.label1 = new System.Windows.Forms.Label();
            this.txtDay = new System.Windows.Forms.TextBox();
            this.plWeekly = new System.Windows.Forms.Panel();
            this.chkSunday = new System.Windows.Forms.CheckBox();
            this.chkSaturday = new System.Windows.Forms.CheckBox();
            this.chkFriday = new System.Windows.Forms.CheckBox();
            this.chkThursday = new System.Windows.Forms.CheckBox();
            this.chkWednesday = new System.Windows.Forms.CheckBox();
            this.chkTuesday = new System.Windows.Forms.CheckBox();
            this.chkMonday = new System.Windows.Forms.CheckBox();
            this.label3 = new System.Windows.Forms.Label();
            this.label4 = new System.Windows.Forms.Label();
            this.txtWeek = new System.Windows.Forms.TextBox();
            this.plMonthly = new System.Windows.Forms.Panel();
            this.label7 = new System.Windows.Forms.Label();
            this.txtMonthByPosition = new System.Windows.Forms.TextBox();
            this.label8 = new System.Windows.Forms.Label();
            this.cbMonthlyDayType = new System.Windows.Forms.ComboBox();
            this.cbMonthlyDayPosition = new System.Windows.Forms.ComboBox();
            this.rbMonthlyByPosition = new System.Windows.Forms.RadioButton();
            this.label6 = new System.Windows.Forms.Label();
            this.txtMonthEveryDay = new System.Windows.Forms.TextBox();
            this.rbMonthlyEveryDay = new System.Windows.Forms.RadioButton();
            this.label5 = new System.Windows.Forms.Label();
            this.txtMonthlyByDay = new System.Windows.Forms.TextBox();
            this.plYearly = new System.Windows.Forms.Panel();
            this.cbYearlyMonth2 = new System.Windows.Forms.ComboBox();
            this.label9 = new System.Windows.Forms.Label();
            this.cbYearlyDayType = new System.Windows.Forms.ComboBox();
            this.cbYearlyDayPosition = new System.Windows.Forms.ComboBox();
            this.rbYearlyByPosition = new System.Windows.Forms.RadioButton();
            this.cbYearlyMonth1 = new System.Windows.Forms.ComboBox();
            this.rbYearlyEveryDay = new System.Windows.Forms.RadioButton();
            this.txtYearlyDay = new System.Windows.Forms.TextBox();
            this.plRecurrenceEnd = new System.Windows.Forms.Panel();
            this.label10 = new System.Windows.Forms.Label();
            this.dtRecurrenceUntil = new System.Windows.Forms.DateTimePicker();
            this.txtRecurrenceCount = new System.Windows.Forms.TextBox();
            this.label11 = new System.Windows.Forms.Label();
            this.rbRecurrenceCount = new System.Windows.Forms.RadioButton();
            this.rbRecurrenceUntil = new System.Windows.Forms.RadioButton();
            this.rbRecurrenceNoEnd = new System.Windows.Forms.RadioButton();
            this.plDaily.SuspendLayout();
            this.plWeekly.SuspendLayout();
            this.plMonthly.SuspendLayout();
            this.plYearly.SuspendLayout();
            this.plRecurrenceEnd.SuspendLayout();
            this.SuspendLayout();
            // 
            // rbDaily
            // 
            this.rbDaily.AutoSize = true;
            this.rbDaily.Checked = true;
            this.rbDaily.Location = new System.Drawing.Point(3, 3);
            this.rbDaily.Name = "rbDaily";
            this.rbDaily.Size = new System.Drawing.Size(48, 17);
            this.rbDaily.TabIndex = 0;
            this.rbDaily.TabStop = true;
            this.rbDaily.Text = "Daily";
            this.rbDaily.UseVisualStyleBackColor = true;
            this.rbDaily.CheckedChanged += new System.EventHandler(this.rbDaily_CheckedChanged);
            // 
            // rbWeekly
            // 
            this.rbWeekly.AutoSize = true;
            this.rbWeekly.Location = new System.Drawing.Point(3, 26);
            this.rbWeekly.Name = "rbWeekly";
            this.rbWeekly.Size = new System.Drawing.Size(61, 17);
            this.rbWeekly.TabIndex = 1;
            this.rbWeekly.Text = "Weekly";
            this.rbWeekly.UseVisualStyleBackColor = true;
            this.rbWeekly.CheckedChanged += new System.EventHandler(this.rbWeekly_CheckedChanged);
            // 
            // rbMonthly
            // 
            this.rbMonthly.AutoSize = true;
            this.rbMonthly.Location = new System.Drawing.Point(3, 50);
            this.rbMonthly.Name = "rbMonthly";
            this.rbMonthly.Size = new System.Drawing.Size(62, 17);
            this.rbMonthly.TabIndex = 2;
            this.rbMonthly.Text = "Monthly";
            this.rbMonthly.UseVisualStyleBackColor = true;
            this.rbMonthly.CheckedChanged += new System.EventHandler(this.rbMonthly_CheckedChanged);
            // 
            // rbYearly
            // 
            this.rbYearly.AutoSize = true;
            this.rbYearly.Location = new System.Drawing.Point(3, 73);
            this.rbYearly.Name = "rbYearly";
            this.rbYearly.Size = new System.Drawing.Size(54, 17);
            this.rbYearly.TabIndex = 3;
            this.rbYearly.Text = "Yearly";
            this.rbYearly.UseVisualStyleBackColor = true;
            this.rbYearly.CheckedChanged += new System.EventHandler(this.rbYearly_CheckedChanged);
            // 
            // plDaily
            // 
            this.plDaily.Controls.Add(this.label2);
            this.plDaily.Controls.Add(this.label1);
            this.plDaily.Controls.Add(this.txtDay);
            this.plDaily.Location = new System.Drawing.Point(89, 3);
            this.plDaily.Name = "plDaily";
            this.plDaily.Size = new System.Drawing.Size(145, 32);
            this.plDaily.TabIndex = 4;
            // 
            // label2
            // 
            this.label2.AutoSize = true;
            this.label2.Location = new System.Drawing.Point(75, 12);
            this.label2.Name = "label2";
            this.label2.Size = new System.Drawing.Size(35, 13);
            this.label2.TabIndex = 10;
            this.label2.Text = "day(s)";
            // 
            // label1
            // 
            this.label1.AutoSize = true;
            this.label1.Location = new System.Drawing.Point(3, 12);
            this.label1.Name = "label1";
            this.label1.Size = new System.Drawing.Size(40, 13);
            this.label1.TabIndex = 9;
            this.label1.Text = "Every :";
            // 
            // txtDay
            // 
            this.txtDay.Location = new System.Drawing.Point(44, 7);
            this.txtDay.Name = "txtDay";
            this.txtDay.Size = new System.Drawing.Size(25, 20);
            this.txtDay.TabIndex = 0;
            this.txtDay.Text = "1";
            // 
            // plWeekly
            // 
            this.plWeekly.Controls.Add(this.chkSunday);
            this.plWeekly.Controls.Add(this.chkSaturday);
            this.plWeekly.Controls.Add(this.chkFriday);
            this.plWeekly.Controls.Add(this.chkThursday);
            this.plWeekly.Controls.Add(this.chkWednesday);
            this.plWeekly.Controls.Add(this.chkTuesday);
            this.plWeekly.Controls.Add(this.chkMonday);
            this.plWeekly.Controls.Add(this.label3);
            this.plWeekly.Controls.Add(this.label4);
            this.plWeekly.Controls.Add(this.txtWeek);
            this.plWeekly.Location = new System.Drawing.Point(89, 189);
            this.plWeekly.Name = "plWeekly";
            this.plWeekly.Size = new System.Drawing.Size(396, 80);
            this.plWeekly.TabIndex = 5;
            this.plWeekly.Visible = false;
            // 
            // chkSunday
            // 
            this.chkSunday.AutoSize = true;
            this.chkSunday.Location = new System.Drawing.Point(202, 54);
            this.chkSunday.Name = "chkSunday";
            this.chkSunday.Size = new System.Drawing.Size(62, 17);
            this.chkSunday.TabIndex = 7;
            this.chkSunday.Text = "Sunday";
            this.chkSunday.UseVisualStyleBackColor = true;
            // 
            // chkSaturday
            // 
            this.chkSaturday.AutoSize = true;
            this.chkSaturday.Location = new System.Drawing.Point(104, 54);
            this.chkSaturday.Name = "chkSaturday";
            this.chkSaturday.Size = new System.Drawing.Size(68, 17);
            this.chkSaturday.TabIndex = 6;
            this.chkSaturday.Text = "Saturday";
            this.chkSaturday.UseVisualStyleBackColor = true;
            // 
            // chkFriday
            // 
            this.chkFriday.AutoSize = true;
            this.chkFriday.Location = new System.Drawing.Point(6, 54);
            this.chkFriday.Name = "chkFriday";
            this.chkFriday.Size = new System.Drawing.Size(54, 17);
            this.chkFriday.TabIndex = 5;
            this.chkFriday.Text = "Friday";
            this.chkFriday.UseVisualStyleBackColor = true;
            // 
            // chkThursday
            // 
            this.chkThursday.AutoSize = true;
            this.chkThursday.Location = new System.Drawing.Point(300, 31);
            this.chkThursday.Name = "chkThursday";
            this.chkThursday.Size = new System.Drawing.Size(70, 17);
            this.chkThursday.TabIndex = 4;
            this.chkThursday.Text = "Thursday";
            this.chkThursday.UseVisualStyleBackColor = true;
            // 
            // chkWednesday
            // 
            this.chkWednesday.AutoSize = true;
            this.chkWednesday.Location = new System.Drawing.Point(202, 31);
            this.chkWednesday.Name = "chkWednesday";
            this.chkWednesday.Size = new System.Drawing.Size(83, 17);
            this.chkWednesday.TabIndex = 3;
            this.chkWednesday.Text = "Wednesday";
            this.chkWednesday.UseVisualStyleBackColor = true;
            // 
            // chkTuesday
            // 
            this.chkTuesday.AutoSize = true;
            this.chkTuesday.Location = new System.Drawing.Point(104, 31);
            this.chkTuesday.Name = "chkTuesday";
            this.chkTuesday.Size = new System.Drawing.Size(67, 17);
            this.chkTuesday.TabIndex = 2;
            this.chkTuesday.Text = "Tuesday";
            this.chkTuesday.UseVisualStyleBackColor = true;
            // 
            // chkMonday
            // 
            this.chkMonday.AutoSize = true;
            this.chkMonday.Checked = true;
            this.chkMonday.CheckState = System.Windows.Forms.CheckState.Checked;
            this.chkMonday.Location = new System.Drawing.Point(6, 31);
            this.chkMonday.Name = "chkMonday";
            this.chkMonday.Size = new System.Drawing.Size(64, 17);
            this.chkMonday.TabIndex = 1;
            this.chkMonday.Text = "Monday";
            this.chkMonday.UseVisualStyleBackColor = true;
            // 
            // label3
            // 
            this.label3.AutoSize = true;
            this.label3.Location = new System.Drawing.Point(75, 14);
            this.label3.Name = "label3";
            this.label3.Size = new System.Drawing.Size(44, 13);
            this.label3.TabIndex = 13;
            this.label3.Text = "week(s)";
            // 
            // label4
            // 
            this.label4.AutoSize = true;
            this.label4.Location = new System.Drawing.Point(3, 14);
            this.label4.Name = "label4";
            this.label4.Size = new System.Drawing.Size(40, 13);
            this.label4.TabIndex = 12;
            this.label4.Text = "Every :";
            // 
            // txtWeek
            // 
            this.txtWeek.Location = new System.Drawing.Point(44, 9);
            this.txtWeek.Name = "txtWeek";
            this.txtWeek.Size = new System.Drawing.Size(25, 20);
            this.txtWeek.TabIndex = 0;
            this.txtWeek.Text = "1";
            // 
            // plMonthly
            // 
            this.plMonthly.Controls.Add(this.label7);
            this.plMonthly.Controls.Add(this.txtMonthByPosition);
            this.plMonthly.Controls.Add(this.label8);
            this.plMonthly.Controls.Add(this.cbMonthlyDayType);
            this.plMonthly.Controls.Add(this.cbMonthlyDayPosition);
            this.plMonthly.Controls.Add(this.rbMonthlyByPosition);
            this.plMonthly.Controls.Add(this.label6);
            this.plMonthly.Controls.Add(this.txtMonthEveryDay);
            this.plMonthly.Controls.Add(this.rbMonthlyEveryDay);
            this.plMonthly.Controls.Add(this.label5);
            this.plMonthly.Controls.Add(this.txtMonthlyByDay);
            this.plMonthly.Location = new System.Drawing.Point(89, 275);
            this.plMonthly.Name = "plMonthly";
            this.plMonthly.Size = new System.Drawing.Size(396, 71);
            this.plMonthly.TabIndex = 6;
            this.plMonthly.Visible = false;
            // 
            // label7
            // 
            this.label7.AutoSize = true;
            this.label7.Location = new System.Drawing.Point(330, 43);
            this.label7.Name = "label7";
            this.label7.Size = new System.Drawing.Size(36, 13);
            this.label7.TabIndex = 2;
            this.label7.Text = "month";
            // 
            // txtMonthByPosition
            // 
            this.txtMonthByPosition.Location = new System.Drawing.Point(299, 40);
            this.txtMonthByPosition.Name = "txtMonthByPosition";
            this.txtMonthByPosition.Size = new System.Drawing.Size(25, 20);
            this.txtMonthByPosition.TabIndex = 6;
            this.txtMonthByPosition.Text = "1";
            // 
            // label8
            // 
            this.label8.AutoSize = true;
            this.label8.Location = new System.Drawing.Point(260, 43);
            this.label8.Name = "label8";
            this.label8.Size = new System.Drawing.Size(33, 13);
            this.label8.TabIndex = 0;
            this.label8.Text = "every";
            // 
            // cbMonthlyDayType
            // 
            this.cbMonthlyDayType.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.cbMonthlyDayType.FormattingEnabled = true;
            this.cbMonthlyDayType.Location = new System.Drawing.Point(160, 40);
            this.cbMonthlyDayType.Name = "cbMonthlyDayType";
            this.cbMonthlyDayType.Size = new System.Drawing.Size(94, 21);
            this.cbMonthlyDayType.TabIndex = 5;
            // 
            // cbMonthlyDayPosition
            // 
            this.cbMonthlyDayPosition.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.cbMonthlyDayPosition.FormattingEnabled = true;
            this.cbMonthlyDayPosition.Location = new System.Drawing.Point(60, 40);
            this.cbMonthlyDayPosition.Name = "cbMonthlyDayPosition";
            this.cbMonthlyDayPosition.Size = new System.Drawing.Size(94, 21);
            this.cbMonthlyDayPosition.TabIndex = 4;
            // 
            // rbMonthlyByPosition
            // 
            this.rbMonthlyByPosition.AutoSize = true;
            this.rbMonthlyByPosition.Location = new System.Drawing.Point(6, 41);
            this.rbMonthlyByPosition.Name = "rbMonthlyByPosition";
            this.rbMonthlyByPosition.Size = new System.Drawing.Size(47, 17);
            this.rbMonthlyByPosition.TabIndex = 1;
            this.rbMonthlyByPosition.Text = "The ";
            this.rbMonthlyByPosition.UseVisualStyleBackColor = true;
            // 
            // label6
            // 
            this.label6.AutoSize = true;
            this.label6.Location = new System.Drawing.Point(160, 11);
            this.label6.Name = "label6";
            this.label6.Size = new System.Drawing.Size(36, 13);
            this.label6.TabIndex = 4;
            this.label6.Text = "month";
            // 
            // txtMonthEveryDay
            // 
            this.txtMonthEveryDay.Location = new System.Drawing.Point(129, 8);
            this.txtMonthEveryDay.Name = "txtMonthEveryDay";
            this.txtMonthEveryDay.Size = new System.Drawing.Size(25, 20);
            this.txtMonthEveryDay.TabIndex = 3;
            this.txtMonthEveryDay.Text = "1";
            // 
            // rbMonthlyEveryDay
            // 
            this.rbMonthlyEveryDay.AutoSize = true;
            this.rbMonthlyEveryDay.Checked = true;
            this.rbMonthlyEveryDay.Location = new System.Drawing.Point(6, 9);
            this.rbMonthlyEveryDay.Name = "rbMonthlyEveryDay";
            this.rbMonthlyEveryDay.Size = new System.Drawing.Size(47, 17);
            this.rbMonthlyEveryDay.TabIndex = 0;
            this.rbMonthlyEveryDay.TabStop = true;
            this.rbMonthlyEveryDay.Text = "The ";
            this.rbMonthlyEveryDay.UseVisualStyleBackColor = true;
            this.rbMonthlyEveryDay.CheckedChanged += new System.EventHandler(this.rbMonthlyEveryDay_CheckedChanged);
            // 
            // label5
            // 
            this.label5.AutoSize = true;
            this.label5.Location = new System.Drawing.Point(90, 11);
            this.label5.Name = "label5";
            this.label5.Size = new System.Drawing.Size(33, 13);
            this.label5.TabIndex = 2;
            this.label5.Text = "every";
            // 
            // txtMonthlyByDay
            // 
            this.txtMonthlyByDay.Location = new System.Drawing.Point(59, 8);
            this.txtMonthlyByDay.Name = "txtMonthlyByDay";
            this.txtMonthlyByDay.Size = new System.Drawing.Size(25, 20);
            this.txtMonthlyByDay.TabIndex = 2;
            this.txtMonthlyByDay.Text = "1";
            // 
            // plYearly
            // 
            this.plYearly.Controls.Add(this.cbYearlyMonth2);
            this.plYearly.Controls.Add(this.label9);
            this.plYearly.Controls.Add(this.cbYearlyDayType);
            this.plYearly.Controls.Add(this.cbYearlyDayPosition);
            this.plYearly.Controls.Add(this.rbYearlyByPosition);
            this.plYearly.Controls.Add(this.cbYearlyMonth1);
            this.plYearly.Controls.Add(this.rbYearlyEveryDay);
            this.plYearly.Controls.Add(this.txtYearlyDay);
            this.plYearly.Location = new System.Drawing.Point(89, 352);
            this.plYearly.Name = "plYearly";
            this.plYearly.Size = new System.Drawing.Size(396, 71);
            this.plYearly.TabIndex = 7;
            this.plYearly.Visible = false;
            // 
            // cbYearlyMonth2
            // 
            this.cbYearlyMonth2.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.cbYearlyMonth2.FormattingEnabled = true;
            this.cbYearlyMonth2.Location = new System.Drawing.Point(284, 40);
            this.cbYearlyMonth2.Name = "cbYearlyMonth2";
            this.cbYearlyMonth2.Size = new System.Drawing.Size(94, 21);
            this.cbYearlyMonth2.TabIndex = 6;
            // 
            // label9
            // 
            this.label9.AutoSize = true;
            this.label9.Location = new System.Drawing.Point(263, 43);
            this.label9.Name = "label9";
            this.label9.Size = new System.Drawing.Size(19, 13);
            this.label9.TabIndex = 31;
            this.label9.Text = "on";
            // 
            // cbYearlyDayType
            // 
            this.cbYearlyDayType.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.cbYearlyDayType.FormattingEnabled = true;
            this.cbYearlyDayType.Location = new System.Drawing.Point(163, 40);
            this.cbYearlyDayType.Name = "cbYearlyDayType";
            this.cbYearlyDayType.Size = new System.Drawing.Size(94, 21);
            this.cbYearlyDayType.TabIndex = 5;
            // 
            // cbYearlyDayPosition
            // 
            this.cbYearlyDayPosition.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.cbYearlyDayPosition.FormattingEnabled = true;
            this.cbYearlyDayPosition.Location = new System.Drawing.Point(60, 40);
            this.cbYearlyDayPosition.Name = "cbYearlyDayPosition";
            this.cbYearlyDayPosition.Size = new System.Drawing.Size(94, 21);
            this.cbYearlyDayPosition.TabIndex = 4;
            // 
            // rbYearlyByPosition
            // 
            this.rbYearlyByPosition.AutoSize = true;
            this.rbYearlyByPosition.Location = new System.Drawing.Point(6, 41);
            this.rbYearlyByPosition.Name = "rbYearlyByPosition";
            this.rbYearlyByPosition.Size = new System.Drawing.Size(47, 17);
            this.rbYearlyByPosition.TabIndex = 1;
            this.rbYearlyByPosition.Text = "The ";
            this.rbYearlyByPosition.UseVisualStyleBackColor = true;
            // 
            // cbYearlyMonth1
            // 
            this.cbYearlyMonth1.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.cbYearlyMonth1.FormattingEnabled = true;
            this.cbYearlyMonth1.Location = new System.Drawing.Point(90, 8);
            this.cbYearlyMonth1.Name = "cbYearlyMonth1";
            this.cbYearlyMonth1.Size = new System.Drawing.Size(94, 21);
            this.cbYearlyMonth1.TabIndex = 3;
            // 
            // rbYearlyEveryDay
            // 
            this.rbYearlyEveryDay.AutoSize = true;
            this.rbYearlyEveryDay.Checked = true;
            this.rbYearlyEveryDay.Location = new System.Drawing.Point(6, 9);
            this.rbYearlyEveryDay.Name = "rbYearlyEveryDay";
            this.rbYearlyEveryDay.Size = new System.Drawing.Size(52, 17);
            this.rbYearlyEveryDay.TabIndex = 0;
            this.rbYearlyEveryDay.TabStop = true;
            this.rbYearlyEveryDay.Text = "Every";
            this.rbYearlyEveryDay.UseVisualStyleBackColor = true;
            this.rbYearlyEveryDay.CheckedChanged += new System.EventHandler(this.rbYearlyEveryDay_CheckedChanged);
            // 
            // txtYearlyDay
            // 
            this.txtYearlyDay.Location = new System.Drawing.Point(59, 8);
            this.txtYearlyDay.Name = "txtYearlyDay";
            this.txtYearlyDay.Size = new System.Drawing.Size(25, 20);
            this.txtYearlyDay.TabIndex = 2;
            this.txtYearlyDay.Text = "1";
            // 
            // plRecurrenceEnd
            // 
            this.plRecurrenceEnd.Controls.Add(this.label10);
            this.plRecurrenceEnd.Controls.Add(this.dtRecurrenceUntil);
            this.plRecurrenceEnd.Controls.Add(this.txtRecurrenceCount);
            this.plRecurrenceEnd.Controls.Add(this.label11);
            this.plRecurrenceEnd.Controls.Add(this.rbRecurrenceCount);
            this.plRecurrenceEnd.Controls.Add(this.rbRecurrenceUntil);
            this.plRecurrenceEnd.Controls.Add(this.rbRecurrenceNoEnd);
            this.plRecurrenceEnd.Location = new System.Drawing.Point(3, 105);
            this.plRecurrenceEnd.Name = "plRecurrenceEnd";
            this.plRecurrenceEnd.Size = new System.Drawing.Size(396, 78);
            this.plRecurrenceEnd.TabIndex = 8;
            // 
            // label10
            // 
            this.label10.AutoSize = true;
            this.label10.Location = new System.Drawing.Point(273, 53);
            this.label10.Name = "label10";
            this.label10.Size = new System.Drawing.Size(63, 13);
            this.label10.TabIndex = 0;
            this.label10.Text = "occurences";
            // 
            // dtRecurrenceUntil
            // 
            this.dtRecurrenceUntil.CustomFormat = "dd/MM/yyyy HH:mm:ss";
            this.dtRecurrenceUntil.Format = System.Windows.Forms.DateTimePickerFormat.Custom;
            this.dtRecurrenceUntil.Location = new System.Drawing.Point(166, 28);
            this.dtRecurrenceUntil.Name = "dtRecurrenceUntil";
            this.dtRecurrenceUntil.Size = new System.Drawing.Size(148, 20);
            this.dtRecurrenceUntil.TabIndex = 3;
            // 
            // txtRecurrenceCount
            // 
            this.txtRecurrenceCount.Location = new System.Drawing.Point(166, 52);
            this.txtRecurrenceCount.MaxLength = 3;
            this.txtRecurrenceCount.Name = "txtRecurrenceCount";
            this.txtRecurrenceCount.Size = new System.Drawing.Size(100, 20);
            this.txtRecurrenceCount.TabIndex = 4;
            // 
            // label11
            // 
            this.label11.AutoSize = true;
            this.label11.Location = new System.Drawing.Point(3, 5);
            this.label11.Name = "label11";
            this.label11.Size = new System.Drawing.Size(86, 13);
            this.label11.TabIndex = 20;
            this.label11.Text = "End recurrence :";
            // 
            // rbRecurrenceCount
            // 
            this.rbRecurrenceCount.AutoSize = true;
            this.rbRecurrenceCount.Location = new System.Drawing.Point(108, 53);
            this.rbRecurrenceCount.Name = "rbRecurrenceCount";
            this.rbRecurrenceCount.Size = new System.Drawing.Size(53, 17);
            this.rbRecurrenceCount.TabIndex = 2;
            this.rbRecurrenceCount.Text = "After :";
            this.rbRecurrenceCount.UseVisualStyleBackColor = true;
            // 
            // rbRecurrenceUntil
            // 
            this.rbRecurrenceUntil.AutoSize = true;
            this.rbRecurrenceUntil.Location = new System.Drawing.Point(108, 28);
            this.rbRecurrenceUntil.Name = "rbRecurrenceUntil";
            this.rbRecurrenceUntil.Size = new System.Drawing.Size(52, 17);
            this.rbRecurrenceUntil.TabIndex = 1;
            this.rbRecurrenceUntil.Text = "Until :";
            this.rbRecurrenceUntil.UseVisualStyleBackColor = true;
            this.rbRecurrenceUntil.CheckedChanged += new System.EventHandler(this.rbRecurrenceUntil_CheckedChanged);
            // 
            // rbRecurrenceNoEnd
            // 
            this.rbRecurrenceNoEnd.AutoSize = true;
            this.rbRecurrenceNoEnd.Checked = true;
            this.rbRecurrenceNoEnd.Location = new System.Drawing.Point(108, 3);
            this.rbRecurrenceNoEnd.Name = "rbRecurrenceNoEnd";
            this.rbRecurrenceNoEnd.Size = new System.Drawing.Size(60, 17);
            this.rbRecurrenceNoEnd.TabIndex = 0;
            this.rbRecurrenceNoEnd.TabStop = true;
            this.rbRecurrenceNoEnd.Text = "No end";
            this.rbRecurrenceNoEnd.UseVisualStyleBackColor = true;
            this.rbRecurrenceNoEnd.CheckedChanged += new System.EventHandler(this.rbRecurrenceNoEnd_CheckedChanged);
            // 
            // SimpleRecurrence
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Controls.Add(this.plMonthly);
            this.Controls.Add(this.plRecurrenceEnd);
            this.Controls.Add(this.plYearly);
            this.Controls.Add(this.plWeekly);
            this.Controls.Add(this.plDaily);
            this.Controls.Add(this.rbYearly);
            this.Controls.Add(this.rbMonthly);
            this.Controls.Add(this.rbWeekly);
            this.Controls.Add(this.rbDaily);
            this.Name = "SimpleRecurrence";
            this.Size = new System.Drawing.Size(486, 453);
            this.Load += new System.EventHandler(this.SimpleRecurrence_Load);
            this.plDaily.ResumeLayout(false);
            this.plDaily.PerformLayout();
            this.plWeekly.ResumeLayout(false);
            this.plWeekly.PerformLayout();
            this.plMonthly.ResumeLayout(false);
            this.plMonthly.PerformLayout();
            this.plYearly.ResumeLayout(false);
            this.plYearly.PerformLayout();
            this.plRecurrenceEnd.ResumeLayout(false);
            this.plRecurrenceEnd.PerformLayout();
            this.ResumeLayout(false);
            this.PerformLayout();

        }

        #endregion

        private System.Windows.Forms.RadioButton rbDaily;
        private System.Windows.Forms.RadioButton rbWeekly;
        private System.Windows.Forms.RadioButton rbMonthly;
        private System.Windows.Forms.RadioButton rbYearly;
        private System.Windows.Forms.Panel plDaily;
        private System.Windows.Forms.Label label2;
        private System.Windows.Forms.Label label1;
        private System.Windows.Forms.TextBox txtDay;
        private System.Windows.Forms.Panel plWeekly;
        private System.Windows.Forms.Label label3;
        private System.Windows.Forms.Label label4;
        private System.Windows.Forms.TextBox txtWeek;
        private System.Windows.Forms.Panel plMonthly;
        private System.Windows.Forms.Panel plYearly;
        private System.Windows.Forms.CheckBox chkTuesday;
        private System.Windows.Forms.CheckBox chkMonday;
        private System.Windows.Forms.CheckBox chkWednesday;
        private System.Windows.Forms.CheckBox chkSunday;
        private System.Windows.Forms.CheckBox chkSaturday;
        private System.Windows.Forms.CheckBox chkFriday;
        private System.Windows.Forms.CheckBox chkThursday;
        private System.Windows.Forms.RadioButton rbMonthlyByPosition;
        private System.Windows.Forms.Label label6;
        private System.Windows.Forms.TextBox txtMonthEveryDay;
        private System.Windows.Forms.RadioButton rbMonthlyEveryDay;
        private System.Windows.Forms.Label label5;
        private System.Windows.Forms.TextBox txtMonthlyByDay;
        private System.Windows.Forms.ComboBox cbMonthlyDayPosition;
        private System.Windows.Forms.ComboBox cbMonthlyDayType;
        private System.Windows.Forms.Label label7;
        private System.Windows.Forms.TextBox txtMonthByPosition;
        private System.Windows.Forms.Label label8;
        private System.Windows.Forms.ComboBox cbYearlyMonth1;
        private System.Windows.Forms.RadioButton rbYearlyEveryDay;
        private System.Windows.Forms.TextBox txtYearlyDay;
        private System.Windows.Forms.Label label9;
        private System.Windows.Forms.ComboBox cbYearlyDayType;
        private System.Windows.Forms.ComboBox cbYearlyDayPosition;
        private System.Windows.Forms.RadioButton rbYearlyByPosition;
        private System.Windows.Forms.ComboBox cbYearlyMonth2;
        private System.Windows.Forms.Panel plRecurrenceEnd;
        private System.Windows.Forms.Label label10;
        private System.Windows.Forms.DateTimePicker dtRecurrenceUntil;
        private System.Windows.Forms.TextBox txtRecurrenceCount;
        private System.Windows.Forms.Label label11;
        private System.Windows.Forms.RadioButton rbRecurrenceCount;
        private System.Windows.Forms.RadioButton rbRecurrenceUntil;
        private System.Windows.Forms.RadioButton rbRecurrenceNoEnd;
    }
}
