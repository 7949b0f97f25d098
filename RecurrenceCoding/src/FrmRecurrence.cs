/*
 * Drives a Windows Forms test bench for a recurrence rule. Rule text is decoded into one shared
 * Recurrence and spread over the encoding fields, and those fields can be encoded back into rule
 * text. The same Recurrence answers the All Dates and Next Date queries over the start and end
 * pickers. Each answer goes to a list box, a list view and a tree at once, and the view buttons
 * only switch which one is visible. Samples loaded from an XML file fill a combo box and report
 * run results through an event. Load must run first, because it creates the Recurrence that the
 * rule and date handlers use.
 */
using System;
using System.Collections.Generic;
using System.Text;
using System.Windows.Forms;

using DorsaNia.Components;
using Rfc2445WeekDay = DorsaNia.Components.RecurrenceWeekDay;

namespace RecurrenceCoding
{
    /// <summary>
    /// The form keeps one Recurrence in the recurrence field and one TestSample in samples. The
    /// handlers below share data by reading or replacing those two objects, not by passing data to
    /// each other.
    /// </summary>
    public class FrmRecurrence : Form
    {
        #region Windows Form Designer generated code

        private System.ComponentModel.IContainer components;

        /// <summary>
        /// Clean up any resources being used.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            // The components container is disposed only when disposing is true. The base class
            // releases the window handle in both cases.
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        /// <summary>
        /// Required method for Designer support - do not modify
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(RecurrenceCoding.FrmRecurrence));
            this.butExit = new System.Windows.Forms.Button();
            this.tabControl1 = new System.Windows.Forms.TabControl();
            this.tabPage1 = new System.Windows.Forms.TabPage();
            this.groupBox1 = new System.Windows.Forms.GroupBox();
            this.label20 = new System.Windows.Forms.Label();
            this.txtByDay = new System.Windows.Forms.TextBox();
            this.label21 = new System.Windows.Forms.Label();
            this.label18 = new System.Windows.Forms.Label();
            this.txtByMonthDay = new System.Windows.Forms.TextBox();
            this.label19 = new System.Windows.Forms.Label();
            this.label29 = new System.Windows.Forms.Label();
            this.label27 = new System.Windows.Forms.Label();
            this.label25 = new System.Windows.Forms.Label();
            this.label23 = new System.Windows.Forms.Label();
            this.txtBySecond = new System.Windows.Forms.TextBox();
            this.txtByMinute = new System.Windows.Forms.TextBox();
            this.txtByHour = new System.Windows.Forms.TextBox();
            this.txtBySetPos = new System.Windows.Forms.TextBox();
            this.label16 = new System.Windows.Forms.Label();
            this.label28 = new System.Windows.Forms.Label();
            this.label26 = new System.Windows.Forms.Label();
            this.label24 = new System.Windows.Forms.Label();
            this.label22 = new System.Windows.Forms.Label();
            this.txtByYearDay = new System.Windows.Forms.TextBox();
            this.label17 = new System.Windows.Forms.Label();
            this.label14 = new System.Windows.Forms.Label();
            this.label13 = new System.Windows.Forms.Label();
            this.label12 = new System.Windows.Forms.Label();
            this.cbWeekStart = new System.Windows.Forms.ComboBox();
            this.txtByWeek = new System.Windows.Forms.TextBox();
            this.label11 = new System.Windows.Forms.Label();
            this.txtByMonth = new System.Windows.Forms.TextBox();
            this.label10 = new System.Windows.Forms.Label();
            this.txtInterval = new System.Windows.Forms.TextBox();
            this.label9 = new System.Windows.Forms.Label();
            this.label7 = new System.Windows.Forms.Label();
            this.dtRecurrenceUntil = new System.Windows.Forms.DateTimePicker();
            this.txtRecurrenceCount = new System.Windows.Forms.TextBox();
            this.label6 = new System.Windows.Forms.Label();
            this.rbRecurrenceCount = new System.Windows.Forms.RadioButton();
            this.rbRecurrenceUntil = new System.Windows.Forms.RadioButton();
            this.rbRecurrenceNoEnd = new System.Windows.Forms.RadioButton();
            this.label1 = new System.Windows.Forms.Label();
            this.cbFrequence = new System.Windows.Forms.ComboBox();
            this.butEncode = new System.Windows.Forms.Button();
            this.groupBox2 = new System.Windows.Forms.GroupBox();
            this.butSelectSample = new System.Windows.Forms.Button();
            this.cbSamples = new System.Windows.Forms.ComboBox();
            this.label15 = new System.Windows.Forms.Label();
            this.butDecode = new System.Windows.Forms.Button();
            this.txtRule = new System.Windows.Forms.TextBox();
            this.label2 = new System.Windows.Forms.Label();
            this.groupBox3 = new System.Windows.Forms.GroupBox();
            this.lvDate = new System.Windows.Forms.ListView();
            this.tvDate = new System.Windows.Forms.TreeView();
            this.lstDate = new System.Windows.Forms.ListBox();
            this.label4 = new System.Windows.Forms.Label();
            this.label3 = new System.Windows.Forms.Label();
            this.dtEnd = new System.Windows.Forms.DateTimePicker();
            this.dtStart = new System.Windows.Forms.DateTimePicker();
            this.toolStrip1 = new System.Windows.Forms.ToolStrip();
            this.butDetailView = new System.Windows.Forms.ToolStripButton();
            this.butListView = new System.Windows.Forms.ToolStripButton();
            this.butTreeView = new System.Windows.Forms.ToolStripButton();
            this.toolStripSeparator1 = new System.Windows.Forms.ToolStripSeparator();
            this.butGetAllDates = new System.Windows.Forms.ToolStripButton();
            this.butGetNextDate = new System.Windows.Forms.ToolStripButton();
            this.butRunSamples = new System.Windows.Forms.ToolStripButton();
            this.tabPage2 = new System.Windows.Forms.TabPage();
            this.butEncodeSimpleRecurrence = new System.Windows.Forms.Button();
            this.txtSimpleRule = new System.Windows.Forms.TextBox();
            this.label30 = new System.Windows.Forms.Label();
            this.simpleRecurrence1 = new RecurrenceCoding.SimpleRecurrence();
            this.tabControl1.SuspendLayout();
            this.tabPage1.SuspendLayout();
            this.groupBox1.SuspendLayout();
            this.groupBox2.SuspendLayout();
            this.groupBox3.SuspendLayout();
            this.toolStrip1.SuspendLayout();
            this.tabPage2.SuspendLayout();
            this.SuspendLayout();
            // 
            // butExit
            // 
            this.butExit.Location = new System.Drawing.Point(928, 374);
            this.butExit.Name = "butExit";
            this.butExit.Size = new System.Drawing.Size(75, 23);
            this.butExit.TabIndex = 1;
            this.butExit.Text = "Quit";
            this.butExit.UseVisualStyleBackColor = true;
            this.butExit.Click += new System.EventHandler(this.butExit_Click);
            // 
            // tabControl1
            // 
            this.tabControl1.Controls.Add(this.tabPage1);
            this.tabControl1.Controls.Add(this.tabPage2);
            this.tabControl1.Location = new System.Drawing.Point(-1, 2);
            this.tabControl1.Name = "tabControl1";
            this.tabControl1.SelectedIndex = 0;
            this.tabControl1.Size = new System.Drawing.Size(1011, 366);
            this.tabControl1.TabIndex = 0;
            // 
            // tabPage1
            // 
            this.tabPage1.Controls.Add(this.groupBox1);
            this.tabPage1.Controls.Add(this.groupBox2);
            this.tabPage1.Controls.Add(this.groupBox3);
            this.tabPage1.Location = new System.Drawing.Point(4, 22);
            this.tabPage1.Name = "tabPage1";
            this.tabPage1.Padding = new System.Windows.Forms.Padding(3);
            this.tabPage1.Size = new System.Drawing.Size(1003, 340);
            this.tabPage1.TabIndex = 0;
            this.tabPage1.Text = "Recurrence";
            this.tabPage1.UseVisualStyleBackColor = true;
            // 
            // groupBox1
            // 
            this.groupBox1.Controls.Add(this.label20);
            this.groupBox1.Controls.Add(this.txtByDay);
            this.groupBox1.Controls.Add(this.label21);
            this.groupBox1.Controls.Add(this.label18);
            this.groupBox1.Controls.Add(this.txtByMonthDay);
            this.groupBox1.Controls.Add(this.label19);
            this.groupBox1.Controls.Add(this.label29);
            this.groupBox1.Controls.Add(this.label27);
            this.groupBox1.Controls.Add(this.label25);
            this.groupBox1.Controls.Add(this.label23);
            this.groupBox1.Controls.Add(this.txtBySecond);
            this.groupBox1.Controls.Add(this.txtByMinute);
            this.groupBox1.Controls.Add(this.txtByHour);
            this.groupBox1.Controls.Add(this.txtBySetPos);
            this.groupBox1.Controls.Add(this.label16);
            this.groupBox1.Controls.Add(this.label28);
            this.groupBox1.Controls.Add(this.label26);
            this.groupBox1.Controls.Add(this.label24);
            this.groupBox1.Controls.Add(this.label22);
            this.groupBox1.Controls.Add(this.txtByYearDay);
            this.groupBox1.Controls.Add(this.label17);
            this.groupBox1.Controls.Add(this.label14);
            this.groupBox1.Controls.Add(this.label13);
            this.groupBox1.Controls.Add(this.label12);
            this.groupBox1.Controls.Add(this.cbWeekStart);
            this.groupBox1.Controls.Add(this.txtByWeek);
            this.groupBox1.Controls.Add(this.label11);
            this.groupBox1.Controls.Add(this.txtByMonth);
            this.groupBox1.Controls.Add(this.label10);
            this.groupBox1.Controls.Add(this.txtInterval);
            this.groupBox1.Controls.Add(this.label9);
            this.groupBox1.Controls.Add(this.label7);
            this.groupBox1.Controls.Add(this.dtRecurrenceUntil);
            this.groupBox1.Controls.Add(this.txtRecurrenceCount);
            this.groupBox1.Controls.Add(this.label6);
            this.groupBox1.Controls.Add(this.rbRecurrenceCount);
            this.groupBox1.Controls.Add(this.rbRecurrenceUntil);
            this.groupBox1.Controls.Add(this.rbRecurrenceNoEnd);
            this.groupBox1.Controls.Add(this.label1);
            this.groupBox1.Controls.Add(this.cbFrequence);
            this.groupBox1.Controls.Add(this.butEncode);
            this.groupBox1.Location = new System.Drawing.Point(6, 95);
            this.groupBox1.Name = "groupBox1";
            this.groupBox1.Size = new System.Drawing.Size(666, 242);
            this.groupBox1.TabIndex = 1;
            this.groupBox1.TabStop = false;
            this.groupBox1.Text = "Encoding";
            // 
            // label20
            // 
            this.label20.AutoSize = true;
            this.label20.Location = new System.Drawing.Point(528, 142);
            this.label20.Name = "label20";
            this.label20.Size = new System.Drawing.Size(133, 26);
            this.label20.TabIndex = 35;
            this.label20.Text = "[-53,-1] and [1,53]\r\nMO,TU,WE,TH,FR,SA,SU";
            // 
            // txtByDay
            // 
            this.txtByDay.Location = new System.Drawing.Point(450, 145);
            this.txtByDay.Name = "txtByDay";
            this.txtByDay.Size = new System.Drawing.Size(72, 20);
            this.txtByDay.TabIndex = 16;
            // 
            // label21
            // 
            this.label21.AutoSize = true;
            this.label21.Location = new System.Drawing.Point(377, 148);
            this.label21.Name = "label21";
            this.label21.Size = new System.Drawing.Size(45, 13);
            this.label21.TabIndex = 33;
            this.label21.Text = "By day :";
            // 
            // label18
            // 
            this.label18.AutoSize = true;
            this.label18.Location = new System.Drawing.Point(528, 122);
            this.label18.Name = "label18";
            this.label18.Size = new System.Drawing.Size(91, 13);
            this.label18.TabIndex = 32;
            this.label18.Text = "[-31,-1] and [1,31]";
            // 
            // txtByMonthDay
            // 
            this.txtByMonthDay.Location = new System.Drawing.Point(450, 119);
            this.txtByMonthDay.Name = "txtByMonthDay";
            this.txtByMonthDay.Size = new System.Drawing.Size(72, 20);
            this.txtByMonthDay.TabIndex = 15;
            // 
            // label19
            // 
            this.label19.AutoSize = true;
            this.label19.Location = new System.Drawing.Point(377, 122);
            this.label19.Name = "label19";
            this.label19.Size = new System.Drawing.Size(77, 13);
            this.label19.TabIndex = 30;
            this.label19.Text = "By month day :";
            // 
            // label29
            // 
            this.label29.AutoSize = true;
            this.label29.Location = new System.Drawing.Point(157, 210);
            this.label29.Name = "label29";
            this.label29.Size = new System.Drawing.Size(34, 13);
            this.label29.TabIndex = 29;
            this.label29.Text = "[0,59]";
            // 
            // label27
            // 
            this.label27.AutoSize = true;
            this.label27.Location = new System.Drawing.Point(157, 183);
            this.label27.Name = "label27";
            this.label27.Size = new System.Drawing.Size(34, 13);
            this.label27.TabIndex = 29;
            this.label27.Text = "[0,59]";
            // 
            // label25
            // 
            this.label25.AutoSize = true;
            this.label25.Location = new System.Drawing.Point(157, 155);
            this.label25.Name = "label25";
            this.label25.Size = new System.Drawing.Size(34, 13);
            this.label25.TabIndex = 29;
            this.label25.Text = "[0,23]";
            // 
            // label23
            // 
            this.label23.AutoSize = true;
            this.label23.Location = new System.Drawing.Point(528, 174);
            this.label23.Name = "label23";
            this.label23.Size = new System.Drawing.Size(103, 13);
            this.label23.TabIndex = 29;
            this.label23.Text = "[-366,-1] and [1,366]";
            // 
            // txtBySecond
            // 
            this.txtBySecond.Location = new System.Drawing.Point(79, 207);
            this.txtBySecond.Name = "txtBySecond";
            this.txtBySecond.Size = new System.Drawing.Size(72, 20);
            this.txtBySecond.TabIndex = 10;
            // 
            // txtByMinute
            // 
            this.txtByMinute.Location = new System.Drawing.Point(79, 180);
            this.txtByMinute.Name = "txtByMinute";
            this.txtByMinute.Size = new System.Drawing.Size(72, 20);
            this.txtByMinute.TabIndex = 9;
            // 
            // txtByHour
            // 
            this.txtByHour.Location = new System.Drawing.Point(79, 152);
            this.txtByHour.Name = "txtByHour";
            this.txtByHour.Size = new System.Drawing.Size(72, 20);
            this.txtByHour.TabIndex = 8;
            // 
            // txtBySetPos
            // 
            this.txtBySetPos.Location = new System.Drawing.Point(450, 171);
            this.txtBySetPos.Name = "txtBySetPos";
            this.txtBySetPos.Size = new System.Drawing.Size(72, 20);
            this.txtBySetPos.TabIndex = 17;
            // 
            // label16
            // 
            this.label16.AutoSize = true;
            this.label16.Location = new System.Drawing.Point(528, 96);
            this.label16.Name = "label16";
            this.label16.Size = new System.Drawing.Size(103, 13);
            this.label16.TabIndex = 29;
            this.label16.Text = "[-366,-1] and [1,366]";
            // 
            // label28
            // 
            this.label28.AutoSize = true;
            this.label28.Location = new System.Drawing.Point(6, 210);
            this.label28.Name = "label28";
            this.label28.Size = new System.Drawing.Size(63, 13);
            this.label28.TabIndex = 27;
            this.label28.Text = "By second :";
            // 
            // label26
            // 
            this.label26.AutoSize = true;
            this.label26.Location = new System.Drawing.Point(6, 183);
            this.label26.Name = "label26";
            this.label26.Size = new System.Drawing.Size(59, 13);
            this.label26.TabIndex = 27;
            this.label26.Text = "By minute :";
            // 
            // label24
            // 
            this.label24.AutoSize = true;
            this.label24.Location = new System.Drawing.Point(6, 155);
            this.label24.Name = "label24";
            this.label24.Size = new System.Drawing.Size(49, 13);
            this.label24.TabIndex = 27;
            this.label24.Text = "By hour :";
            // 
            // label22
            // 
            this.label22.AutoSize = true;
            this.label22.Location = new System.Drawing.Point(377, 174);
            this.label22.Name = "label22";
            this.label22.Size = new System.Drawing.Size(62, 13);
            this.label22.TabIndex = 27;
            this.label22.Text = "By set pos :";
            // 
            // txtByYearDay
            // 
            this.txtByYearDay.Location = new System.Drawing.Point(450, 93);
            this.txtByYearDay.Name = "txtByYearDay";
            this.txtByYearDay.Size = new System.Drawing.Size(72, 20);
            this.txtByYearDay.TabIndex = 14;
            // 
            // label17
            // 
            this.label17.AutoSize = true;
            this.label17.Location = new System.Drawing.Point(377, 96);
            this.label17.Name = "label17";
            this.label17.Size = new System.Drawing.Size(68, 13);
            this.label17.TabIndex = 27;
            this.label17.Text = "By year day :";
            // 
            // label14
            // 
            this.label14.AutoSize = true;
            this.label14.Location = new System.Drawing.Point(528, 42);
            this.label14.Name = "label14";
            this.label14.Size = new System.Drawing.Size(91, 13);
            this.label14.TabIndex = 26;
            this.label14.Text = "[-53,-1] and [1,53]";
            // 
            // label13
            // 
            this.label13.AutoSize = true;
            this.label13.Location = new System.Drawing.Point(528, 16);
            this.label13.Name = "label13";
            this.label13.Size = new System.Drawing.Size(34, 13);
            this.label13.TabIndex = 25;
            this.label13.Text = "[1,12]";
            // 
            // label12
            // 
            this.label12.AutoSize = true;
            this.label12.Location = new System.Drawing.Point(377, 68);
            this.label12.Name = "label12";
            this.label12.Size = new System.Drawing.Size(96, 13);
            this.label12.TabIndex = 24;
            this.label12.Text = "Start day of week :";
            // 
            // cbWeekStart
            // 
            this.cbWeekStart.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.cbWeekStart.FormattingEnabled = true;
            this.cbWeekStart.Location = new System.Drawing.Point(479, 65);
            this.cbWeekStart.Name = "cbWeekStart";
            this.cbWeekStart.Size = new System.Drawing.Size(73, 21);
            this.cbWeekStart.TabIndex = 13;
            // 
            // txtByWeek
            // 
            this.txtByWeek.Location = new System.Drawing.Point(450, 39);
            this.txtByWeek.Name = "txtByWeek";
            this.txtByWeek.Size = new System.Drawing.Size(72, 20);
            this.txtByWeek.TabIndex = 12;
            // 
            // label11
            // 
            this.label11.AutoSize = true;
            this.label11.Location = new System.Drawing.Point(377, 42);
            this.label11.Name = "label11";
            this.label11.Size = new System.Drawing.Size(54, 13);
            this.label11.TabIndex = 21;
            this.label11.Text = "By week :";
            // 
            // txtByMonth
            // 
            this.txtByMonth.Location = new System.Drawing.Point(450, 13);
            this.txtByMonth.Name = "txtByMonth";
            this.txtByMonth.Size = new System.Drawing.Size(72, 20);
            this.txtByMonth.TabIndex = 11;
            // 
            // label10
            // 
            this.label10.AutoSize = true;
            this.label10.Location = new System.Drawing.Point(377, 16);
            this.label10.Name = "label10";
            this.label10.Size = new System.Drawing.Size(57, 13);
            this.label10.TabIndex = 19;
            this.label10.Text = "By month :";
            // 
            // txtInterval
            // 
            this.txtInterval.Location = new System.Drawing.Point(79, 40);
            this.txtInterval.Name = "txtInterval";
            this.txtInterval.Size = new System.Drawing.Size(100, 20);
            this.txtInterval.TabIndex = 1;
            this.txtInterval.Text = "1";
            // 
            // label9
            // 
            this.label9.AutoSize = true;
            this.label9.Location = new System.Drawing.Point(6, 43);
            this.label9.Name = "label9";
            this.label9.Size = new System.Drawing.Size(48, 13);
            this.label9.TabIndex = 17;
            this.label9.Text = "Interval :";
            // 
            // label7
            // 
            this.label7.AutoSize = true;
            this.label7.Location = new System.Drawing.Point(276, 121);
            this.label7.Name = "label7";
            this.label7.Size = new System.Drawing.Size(63, 13);
            this.label7.TabIndex = 7;
            this.label7.Text = "occurences";
            // 
            // dtRecurrenceUntil
            // 
            this.dtRecurrenceUntil.CustomFormat = "dd/MM/yyyy HH:mm:ss";
            this.dtRecurrenceUntil.Format = System.Windows.Forms.DateTimePickerFormat.Custom;
            this.dtRecurrenceUntil.Location = new System.Drawing.Point(169, 96);
            this.dtRecurrenceUntil.Name = "dtRecurrenceUntil";
            this.dtRecurrenceUntil.Size = new System.Drawing.Size(148, 20);
            this.dtRecurrenceUntil.TabIndex = 4;
            // 
            // txtRecurrenceCount
            // 
            this.txtRecurrenceCount.Location = new System.Drawing.Point(169, 120);
            this.txtRecurrenceCount.MaxLength = 3;
            this.txtRecurrenceCount.Name = "txtRecurrenceCount";
            this.txtRecurrenceCount.Size = new System.Drawing.Size(100, 20);
            this.txtRecurrenceCount.TabIndex = 6;
            // 
            // label6
            // 
            this.label6.AutoSize = true;
            this.label6.Location = new System.Drawing.Point(6, 73);
            this.label6.Name = "label6";
            this.label6.Size = new System.Drawing.Size(86, 13);
            this.label6.TabIndex = 13;
            this.label6.Text = "End recurrence :";
            // 
            // rbRecurrenceCount
            // 
            this.rbRecurrenceCount.AutoSize = true;
            this.rbRecurrenceCount.Location = new System.Drawing.Point(111, 121);
            this.rbRecurrenceCount.Name = "rbRecurrenceCount";
            this.rbRecurrenceCount.Size = new System.Drawing.Size(53, 17);
            this.rbRecurrenceCount.TabIndex = 5;
            this.rbRecurrenceCount.TabStop = true;
            this.rbRecurrenceCount.Text = "After :";
            this.rbRecurrenceCount.UseVisualStyleBackColor = true;
            // 
            // rbRecurrenceUntil
            // 
            this.rbRecurrenceUntil.AutoSize = true;
            this.rbRecurrenceUntil.Location = new System.Drawing.Point(111, 96);
            this.rbRecurrenceUntil.Name = "rbRecurrenceUntil";
            this.rbRecurrenceUntil.Size = new System.Drawing.Size(52, 17);
            this.rbRecurrenceUntil.TabIndex = 3;
            this.rbRecurrenceUntil.TabStop = true;
            this.rbRecurrenceUntil.Text = "Until :";
            this.rbRecurrenceUntil.UseVisualStyleBackColor = true;
            this.rbRecurrenceUntil.CheckedChanged += new System.EventHandler(this.rbRecurrenceUntil_CheckedChanged);
            // 
            // rbRecurrenceNoEnd
            // 
            this.rbRecurrenceNoEnd.AutoSize = true;
            this.rbRecurrenceNoEnd.Location = new System.Drawing.Point(111, 71);
            this.rbRecurrenceNoEnd.Name = "rbRecurrenceNoEnd";
            this.rbRecurrenceNoEnd.Size = new System.Drawing.Size(60, 17);
            this.rbRecurrenceNoEnd.TabIndex = 2;
            this.rbRecurrenceNoEnd.TabStop = true;
            this.rbRecurrenceNoEnd.Text = "No end";
            this.rbRecurrenceNoEnd.UseVisualStyleBackColor = true;
            this.rbRecurrenceNoEnd.CheckedChanged += new System.EventHandler(this.rbRecurrenceNoEnd_CheckedChanged);
            // 
            // label1
            // 
            this.label1.AutoSize = true;
            this.label1.Location = new System.Drawing.Point(6, 16);
            this.label1.Name = "label1";
            this.label1.Size = new System.Drawing.Size(67, 13);
            this.label1.TabIndex = 9;
            this.label1.Text = "Frequence : ";
            // 
            // cbFrequence
            // 
            this.cbFrequence.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.cbFrequence.FormattingEnabled = true;
            this.cbFrequence.Location = new System.Drawing.Point(79, 13);
            this.cbFrequence.Name = "cbFrequence";
            this.cbFrequence.Size = new System.Drawing.Size(186, 21);
            this.cbFrequence.TabIndex = 0;
            // 
            // butEncode
            // 
            this.butEncode.Location = new System.Drawing.Point(585, 213);
            this.butEncode.Name = "butEncode";
            this.butEncode.Size = new System.Drawing.Size(75, 23);
            this.butEncode.TabIndex = 18;
            this.butEncode.Text = "Encode";
            this.butEncode.UseVisualStyleBackColor = true;
            this.butEncode.Click += new System.EventHandler(this.butEncode_Click);
            // 
            // groupBox2
            // 
            this.groupBox2.Controls.Add(this.butSelectSample);
            this.groupBox2.Controls.Add(this.cbSamples);
            this.groupBox2.Controls.Add(this.label15);
            this.groupBox2.Controls.Add(this.butDecode);
            this.groupBox2.Controls.Add(this.txtRule);
            this.groupBox2.Controls.Add(this.label2);
            this.groupBox2.Location = new System.Drawing.Point(6, 6);
            this.groupBox2.Name = "groupBox2";
            this.groupBox2.Size = new System.Drawing.Size(666, 83);
            this.groupBox2.TabIndex = 0;
            this.groupBox2.TabStop = false;
            this.groupBox2.Text = "Decoding";
            // 
            // butSelectSample
            // 
            this.butSelectSample.Location = new System.Drawing.Point(574, 45);
            this.butSelectSample.Name = "butSelectSample";
            this.butSelectSample.Size = new System.Drawing.Size(86, 23);
            this.butSelectSample.TabIndex = 3;
            this.butSelectSample.Text = "Select Sample";
            this.butSelectSample.UseVisualStyleBackColor = true;
            this.butSelectSample.Click += new System.EventHandler(this.butSelectSample_Click);
            // 
            // cbSamples
            // 
            this.cbSamples.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.cbSamples.FormattingEnabled = true;
            this.cbSamples.Location = new System.Drawing.Point(56, 47);
            this.cbSamples.Name = "cbSamples";
            this.cbSamples.Size = new System.Drawing.Size(512, 21);
            this.cbSamples.TabIndex = 2;
            // 
            // label15
            // 
            this.label15.AutoSize = true;
            this.label15.Location = new System.Drawing.Point(6, 50);
            this.label15.Name = "label15";
            this.label15.Size = new System.Drawing.Size(48, 13);
            this.label15.TabIndex = 8;
            this.label15.Text = "Sample :";
            // 
            // butDecode
            // 
            this.butDecode.Location = new System.Drawing.Point(574, 16);
            this.butDecode.Name = "butDecode";
            this.butDecode.Size = new System.Drawing.Size(86, 23);
            this.butDecode.TabIndex = 1;
            this.butDecode.Text = "Decode";
            this.butDecode.UseVisualStyleBackColor = true;
            this.butDecode.Click += new System.EventHandler(this.butDecode_Click);
            // 
            // txtRule
            // 
            this.txtRule.Location = new System.Drawing.Point(56, 16);
            this.txtRule.Name = "txtRule";
            this.txtRule.Size = new System.Drawing.Size(512, 20);
            this.txtRule.TabIndex = 0;
            this.txtRule.Text = "FREQ=DAILY;COUNT=10";
            // 
            // label2
            // 
            this.label2.AutoSize = true;
            this.label2.Location = new System.Drawing.Point(6, 19);
            this.label2.Name = "label2";
            this.label2.Size = new System.Drawing.Size(38, 13);
            this.label2.TabIndex = 5;
            this.label2.Text = "Rule : ";
            // 
            // groupBox3
            // 
            this.groupBox3.Controls.Add(this.lvDate);
            this.groupBox3.Controls.Add(this.tvDate);
            this.groupBox3.Controls.Add(this.lstDate);
            this.groupBox3.Controls.Add(this.label4);
            this.groupBox3.Controls.Add(this.label3);
            this.groupBox3.Controls.Add(this.dtEnd);
            this.groupBox3.Controls.Add(this.dtStart);
            this.groupBox3.Controls.Add(this.toolStrip1);
            this.groupBox3.Location = new System.Drawing.Point(678, 6);
            this.groupBox3.Name = "groupBox3";
            this.groupBox3.Size = new System.Drawing.Size(319, 331);
            this.groupBox3.TabIndex = 2;
            this.groupBox3.TabStop = false;
            this.groupBox3.Text = "Testing";
            // 
            // lvDate
            // 
            this.lvDate.Location = new System.Drawing.Point(6, 260);
            this.lvDate.Name = "lvDate";
            this.lvDate.Size = new System.Drawing.Size(307, 65);
            this.lvDate.TabIndex = 6;
            this.lvDate.UseCompatibleStateImageBehavior = false;
            this.lvDate.View = System.Windows.Forms.View.List;
            this.lvDate.Visible = false;
            // 
            // tvDate
            // 
            this.tvDate.Location = new System.Drawing.Point(7, 165);
            this.tvDate.Name = "tvDate";
            this.tvDate.Size = new System.Drawing.Size(306, 89);
            this.tvDate.TabIndex = 5;
            this.tvDate.Visible = false;
            // 
            // lstDate
            // 
            this.lstDate.FormattingEnabled = true;
            this.lstDate.HorizontalScrollbar = true;
            this.lstDate.Location = new System.Drawing.Point(6, 102);
            this.lstDate.Name = "lstDate";
            this.lstDate.Size = new System.Drawing.Size(307, 225);
            this.lstDate.TabIndex = 4;
            // 
            // label4
            // 
            this.label4.AutoSize = true;
            this.label4.Location = new System.Drawing.Point(7, 79);
            this.label4.Name = "label4";
            this.label4.Size = new System.Drawing.Size(32, 13);
            this.label4.TabIndex = 13;
            this.label4.Text = "End :";
            // 
            // label3
            // 
            this.label3.AutoSize = true;
            this.label3.Location = new System.Drawing.Point(7, 52);
            this.label3.Name = "label3";
            this.label3.Size = new System.Drawing.Size(35, 13);
            this.label3.TabIndex = 12;
            this.label3.Text = "Start :";
            // 
            // dtEnd
            // 
            this.dtEnd.CustomFormat = "dd/MM/yyyy HH:mm:ss";
            this.dtEnd.Format = System.Windows.Forms.DateTimePickerFormat.Custom;
            this.dtEnd.Location = new System.Drawing.Point(48, 73);
            this.dtEnd.Name = "dtEnd";
            this.dtEnd.Size = new System.Drawing.Size(148, 20);
            this.dtEnd.TabIndex = 3;
            // 
            // dtStart
            // 
            this.dtStart.CustomFormat = "dd/MM/yyyy HH:mm:ss";
            this.dtStart.Format = System.Windows.Forms.DateTimePickerFormat.Custom;
            this.dtStart.Location = new System.Drawing.Point(48, 47);
            this.dtStart.Name = "dtStart";
            this.dtStart.Size = new System.Drawing.Size(148, 20);
            this.dtStart.TabIndex = 2;
            // 
            // toolStrip1
            // 
            this.toolStrip1.Items.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.butDetailView,
            this.butListView,
            this.butTreeView,
            this.toolStripSeparator1,
            this.butGetAllDates,
            this.butGetNextDate,
            this.butRunSamples});
            this.toolStrip1.Location = new System.Drawing.Point(3, 16);
            this.toolStrip1.Name = "toolStrip1";
            this.toolStrip1.Size = new System.Drawing.Size(313, 25);
            this.toolStrip1.TabIndex = 1;
            this.toolStrip1.TabStop = true;
            this.toolStrip1.Text = "toolStrip1";
            // 
            // butDetailView
            // 
            this.butDetailView.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Image;
            this.butDetailView.Image = ((System.Drawing.Image)(resources.GetObject("butDetailView.Image")));
            this.butDetailView.ImageTransparentColor = System.Drawing.Color.Magenta;
            this.butDetailView.Name = "butDetailView";
            this.butDetailView.Size = new System.Drawing.Size(23, 22);
            this.butDetailView.Text = "toolStripButton1";
            this.butDetailView.ToolTipText = "Detail View";
            this.butDetailView.Click += new System.EventHandler(this.butDetailView_Click);
            // 
            // butListView
            // 
            this.butListView.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Image;
            this.butListView.Image = ((System.Drawing.Image)(resources.GetObject("butListView.Image")));
            this.butListView.ImageTransparentColor = System.Drawing.Color.Magenta;
            this.butListView.Name = "butListView";
            this.butListView.Size = new System.Drawing.Size(23, 22);
            this.butListView.Text = "toolStripButton2";
            this.butListView.ToolTipText = "List View";
            this.butListView.Click += new System.EventHandler(this.butListView_Click);
            // 
            // butTreeView
            // 
            this.butTreeView.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Image;
            this.butTreeView.Image = ((System.Drawing.Image)(resources.GetObject("butTreeView.Image")));
            this.butTreeView.ImageTransparentColor = System.Drawing.Color.Magenta;
            this.butTreeView.Name = "butTreeView";
            this.butTreeView.Size = new System.Drawing.Size(23, 22);
            this.butTreeView.Text = "toolStripButton3";
            this.butTreeView.ToolTipText = "Tree View";
            this.butTreeView.Click += new System.EventHandler(this.butTreeView_Click);
            // 
            // toolStripSeparator1
            // 
            this.toolStripSeparator1.Name = "toolStripSeparator1";
            this.toolStripSeparator1.Size = new System.Drawing.Size(6, 25);
            // 
            // butGetAllDates
            // 
            this.butGetAllDates.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Text;
            this.butGetAllDates.Image = ((System.Drawing.Image)(resources.GetObject("butGetAllDates.Image")));
            this.butGetAllDates.ImageTransparentColor = System.Drawing.Color.Magenta;
            this.butGetAllDates.Name = "butGetAllDates";
            this.butGetAllDates.Size = new System.Drawing.Size(57, 22);
            this.butGetAllDates.Text = "All Dates";
            this.butGetAllDates.Click += new System.EventHandler(this.butGetAllDates_Click);
            // 
            // butGetNextDate
            // 
            this.butGetNextDate.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Text;
            this.butGetNextDate.Image = ((System.Drawing.Image)(resources.GetObject("butGetNextDate.Image")));
            this.butGetNextDate.ImageTransparentColor = System.Drawing.Color.Magenta;
            this.butGetNextDate.Name = "butGetNextDate";
            this.butGetNextDate.Size = new System.Drawing.Size(62, 22);
            this.butGetNextDate.Text = "Next Date";
            this.butGetNextDate.Click += new System.EventHandler(this.butGetNextDate_Click);
            // 
            // butRunSamples
            // 
            this.butRunSamples.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Text;
            this.butRunSamples.Image = ((System.Drawing.Image)(resources.GetObject("butRunSamples.Image")));
            this.butRunSamples.ImageTransparentColor = System.Drawing.Color.Magenta;
            this.butRunSamples.Name = "butRunSamples";
            this.butRunSamples.Size = new System.Drawing.Size(79, 22);
            this.butRunSamples.Text = "Run Samples";
            this.butRunSamples.Click += new System.EventHandler(this.butRunSamples_Click);
            // 
            // tabPage2
            // 
            this.tabPage2.Controls.Add(this.butEncodeSimpleRecurrence);
            this.tabPage2.Controls.Add(this.txtSimpleRule);
            this.tabPage2.Controls.Add(this.label30);
            this.tabPage2.Controls.Add(this.simpleRecurrence1);
            this.tabPage2.Location = new System.Drawing.Point(4, 22);
            this.tabPage2.Name = "tabPage2";
            this.tabPage2.Padding = new System.Windows.Forms.Padding(3);
            this.tabPage2.Size = new System.Drawing.Size(1003, 340);
            this.tabPage2.TabIndex = 1;
            this.tabPage2.Text = "Simple recurrence";
            this.tabPage2.UseVisualStyleBackColor = true;
            // 
            // butEncodeSimpleRecurrence
            // 
            this.butEncodeSimpleRecurrence.Location = new System.Drawing.Point(583, 196);
            this.butEncodeSimpleRecurrence.Name = "butEncodeSimpleRecurrence";
            this.butEncodeSimpleRecurrence.Size = new System.Drawing.Size(75, 23);
            this.butEncodeSimpleRecurrence.TabIndex = 2;
            this.butEncodeSimpleRecurrence.Text = "Encode";
            this.butEncodeSimpleRecurrence.UseVisualStyleBackColor = true;
            this.butEncodeSimpleRecurrence.Click += new System.EventHandler(this.butEncodeSimpleRecurrence_Click);
            // 
            // txtSimpleRule
            // 
            this.txtSimpleRule.Location = new System.Drawing.Point(56, 198);
            this.txtSimpleRule.Name = "txtSimpleRule";
            this.txtSimpleRule.ReadOnly = true;
            this.txtSimpleRule.Size = new System.Drawing.Size(512, 20);
            this.txtSimpleRule.TabIndex = 1;
            // 
            // label30
            // 
            this.label30.AutoSize = true;
            this.label30.Location = new System.Drawing.Point(6, 201);
            this.label30.Name = "label30";
            this.label30.Size = new System.Drawing.Size(38, 13);
            this.label30.TabIndex = 7;
            this.label30.Text = "Rule : ";
            // 
            // simpleRecurrence1
            // 
            this.simpleRecurrence1.Location = new System.Drawing.Point(9, 6);
            this.simpleRecurrence1.Name = "simpleRecurrence1";
            this.simpleRecurrence1.Size = new System.Drawing.Size(486, 185);
            this.simpleRecurrence1.TabIndex = 0;
            // 
            // FrmRecurrence
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.ClientSize = new System.Drawing.Size(1006, 403);
            this.Controls.Add(this.tabControl1);
            this.Controls.Add(this.butExit);
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedDialog;
            this.Icon = ((System.Drawing.Icon)(resources.GetObject("$this.Icon")));
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = "FrmRecurrence";
            this.Text = "Recurrence Coding";
            this.Load += new System.EventHandler(this.FrmRecurrence_Load);
            this.tabControl1.ResumeLayout(false);
            this.tabPage1.ResumeLayout(false);
            this.groupBox1.ResumeLayout(false);
            this.groupBox1.PerformLayout();
            this.groupBox2.ResumeLayout(false);
            this.groupBox2.PerformLayout();
            this.groupBox3.ResumeLayout(false);
            this.groupBox3.PerformLayout();
            this.toolStrip1.ResumeLayout(false);
            this.toolStrip1.PerformLayout();
            this.tabPage2.ResumeLayout(false);
            this.tabPage2.PerformLayout();
            this.ResumeLayout(false);

        }

        #endregion

        /// <summary>
        /// Created with the form but filled only in Load from Samples.xml. Its Samples list feeds
        /// cbSamples, and its OnResult event feeds the result views during Run Samples.
        /// </summary>
        private TestSample samples = new TestSample();

        /// <summary>
        /// Only the controls are built here. recurrence stays null and the combo boxes stay empty
        /// until FrmRecurrence_Load runs, so no handler that touches them should be called earlier.
        /// </summary>
        public FrmRecurrence()
        {
            InitializeComponent();
        }

        /// <summary>
        /// The steps run in a fixed order: combo boxes and text boxes are set up, the Recurrence is
        /// created, samples are loaded and the hidden views are aligned. Only then is the rule
        /// decoded, because decoding writes into every one of those controls.
        /// </summary>
        private void FrmRecurrence_Load(object sender, EventArgs e)
        {
            // Every RecurrenceFrequence value is listed, and the last one in the enum is
            // preselected.
            foreach (RecurrenceFrequence freq in Enum.GetValues(typeof(RecurrenceFrequence)))
                cbFrequence.Items.Add(freq);
            cbFrequence.SelectedIndex = cbFrequence.Items.Count - 1;

            // The test window defaults to today through one month later. AddMonths keeps the day
            // number but clamps it to the end of a shorter month, so the 31st becomes the last day
            // of the following month.
            dtStart.Value = DateTime.Today;
            dtEnd.Value = DateTime.Today.AddMonths(1);

            // Checking rbRecurrenceNoEnd raises its CheckedChanged handler, which calls
            // CheckRecurrenceEnd and disables both the Until picker and the count box.
            rbRecurrenceNoEnd.Checked = true;
            rbRecurrenceCount.Checked = false;
            rbRecurrenceUntil.Checked = false;
            dtRecurrenceUntil.Value = DateTime.Today.AddMonths(1);
            dtRecurrenceUntil.Format = DateTimePickerFormat.Custom;

            txtRecurrenceCount.Text = "";
            // The designer sets the interval box to "1", and it is cleared here. Decode at the end
            // of Load then refills it from the rule.
            txtInterval.Text = "";
            txtByMonth.Text = "";
            txtByWeek.Text = "";
            txtByYearDay.Text = "";
            txtByMonthDay.Text = "";
            txtByDay.Text = "";
            txtBySetPos.Text = "";
            txtByHour.Text = "";
            txtByMinute.Text = "";
            txtBySecond.Text = "";

            // Clear keeps a second Load from leaving earlier week-day items ahead of the blank
            // entry.
            cbWeekStart.Items.Clear();
            // The blank entry at index 0 means "no week start". Both the encode and decode code
            // rely on it staying first.
            cbWeekStart.Items.Add("");
            cbWeekStart.SelectedIndex = 0;
            // The week days follow the blank entry in enum order. Encoding tells the blank apart
            // from them by type, not by index.
            foreach (Rfc2445WeekDay wday in Enum.GetValues(typeof(Rfc2445WeekDay)))
                cbWeekStart.Items.Add(wday);

            // The recurrence must exist before butDecode_Click is called below.
            recurrence = new Recurrence();

            cbSamples.Items.Clear();
            samples.Load("Samples.xml");
            // RunAll reports each sample through this event, which is how results reach the lists.
            samples.OnResult += new SampleRecurrenceResult(samples_OnResult);

            // The combo displays each SampleRecurrence by its ToString, and butSelectSample_Click
            // casts the selected item back to SampleRecurrence.
            foreach (SampleRecurrence sample in samples.Samples)
                cbSamples.Items.Add(sample);

            // Setting SelectedIndex to 0 on an empty list would throw ArgumentOutOfRangeException.
            // A sample file with no entries therefore leaves the combo with no selection.
            if (cbSamples.Items.Count > 0)
                cbSamples.SelectedIndex = 0;

            // The list view and the tree view are laid over the list box. The three view buttons
            // then only swap visibility, and the results appear in the same spot.
            lvDate.Left = lstDate.Left;
            lvDate.Top = lstDate.Top;
            lvDate.Width = lstDate.Width;
            lvDate.Height = lstDate.Height;

            tvDate.Left = lstDate.Left;
            tvDate.Top = lstDate.Top;
            tvDate.Width = lstDate.Width;
            tvDate.Height = lstDate.Height;

            // The form opens with the default rule text already decoded into the fields. The
            // enable state of the end controls is then synced with the radio buttons that decoding
            // set.
            butDecode_Click(null, null);
            CheckRecurrenceEnd();
        }

        private void butExit_Click(object sender, EventArgs e)
        {
            // Application.Exit closes every open form of the application, not just this one.
            Application.Exit();
        }

        /// <summary>
        /// This runs when the Decode button is clicked, and also directly from Load and from sample
        /// selection with null arguments.
        /// </summary>
        private void butDecode_Click(object sender, EventArgs e)
        {
            // The object is reset before decoding so the new rule text starts from a reset state
            // rather than one layered on the previous rule.
            recurrence.Reset();
            // Decode parses the rule text into the Recurrence's properties. The form's controls
            // are not touched until RecurrenceToGui runs next.
            recurrence.Decode(txtRule.Text);
            RecurrenceToGui();
        }

        /// <summary>
        /// Copies each property of the current recurrence into its control, and each unset property
        /// clears its control. The end branch only fills the value it uses: with Until set, the
        /// count box keeps its old text, and with no end, both end inputs keep their old values,
        /// which CheckRecurrenceEnd keeps disabled. txtRule is not written here, so the rule text
        /// stays as typed.
        /// </summary>
        private void RecurrenceToGui()
        {
            // SelectedItem matches the boxed RecurrenceFrequence against the items added in Load
            // by value equality, so the combo switches to that frequency.
            cbFrequence.SelectedItem = recurrence.Frequence;

            // Interval is nullable, and a null leaves the box empty. butEncode_Click reads an
            // empty box back as no interval, so decoding and re-encoding keep an absent interval
            // absent.
            if (recurrence.Interval != null)
                txtInterval.Text = recurrence.Interval.ToString();
            else txtInterval.Text = "";

            // Until is checked before Count, so if both are set, Until wins and Count is not
            // shown.
            if (recurrence.Until != null)
            {
                // Setting these Checked values raises the NoEnd and Until CheckedChanged handlers
                // whenever their state changes, so the end inputs are re-enabled to match.
                rbRecurrenceNoEnd.Checked = false;
                rbRecurrenceUntil.Checked = true;
                rbRecurrenceCount.Checked = false;

                dtRecurrenceUntil.Value = (DateTime)recurrence.Until;
            }
            else if (recurrence.Count != null)
            {
                rbRecurrenceNoEnd.Checked = false;
                rbRecurrenceUntil.Checked = false;
                rbRecurrenceCount.Checked = true;

                // Count is read through Value because this branch has already ruled out null. The
                // default rule "FREQ=DAILY;COUNT=10" puts "10" in the box.
                txtRecurrenceCount.Text = recurrence.Count.Value.ToString();
            }
            else
            {
                rbRecurrenceNoEnd.Checked = true;
                rbRecurrenceUntil.Checked = false;
                rbRecurrenceCount.Checked = false;
            }

            // Each By list fills its text box with the list's MultiValueList text. An empty list
            // clears the box, so values from the previous rule never remain.
            if (recurrence.ByMonth.Count > 0)
                txtByMonth.Text = recurrence.ByMonth.MultiValueList;
            else txtByMonth.Text = "";

            if (recurrence.ByWeekNo.Count > 0)
                txtByWeek.Text = recurrence.ByWeekNo.MultiValueList;
            else txtByWeek.Text = "";

            // WeekStart holds a DayOfWeek and is mapped back to the matching Rfc2445WeekDay item
            // in the combo box. A null WeekStart selects the blank entry at index 0.
            if (recurrence.WeekStart != null)
            {
                // Each of the seven DayOfWeek values has a case. This switch and the one in
                // butEncode_Click are inverses and must change together.
                switch (recurrence.WeekStart)
                {
                    case DayOfWeek.Friday:
                        cbWeekStart.SelectedItem = Rfc2445WeekDay.FR;
                        break;
                    case DayOfWeek.Monday:
                        cbWeekStart.SelectedItem = Rfc2445WeekDay.MO;
                        break;
                    case DayOfWeek.Saturday:
                        cbWeekStart.SelectedItem = Rfc2445WeekDay.SA;
                        break;
                    case DayOfWeek.Sunday:
                        cbWeekStart.SelectedItem = Rfc2445WeekDay.SU;
                        break;
                    case DayOfWeek.Thursday:
                        cbWeekStart.SelectedItem = Rfc2445WeekDay.TH;
                        break;
                    case DayOfWeek.Tuesday:
                        cbWeekStart.SelectedItem = Rfc2445WeekDay.TU;
                        break;
                    case DayOfWeek.Wednesday:
                        cbWeekStart.SelectedItem = Rfc2445WeekDay.WE;
                        break;
                }
            }
            else cbWeekStart.SelectedIndex = 0;

            if (recurrence.ByYearDay.Count > 0)
                txtByYearDay.Text = recurrence.ByYearDay.MultiValueList;
            else txtByYearDay.Text = "";

            if (recurrence.ByMonthDay.Count > 0)
                txtByMonthDay.Text = recurrence.ByMonthDay.MultiValueList;
            else txtByMonthDay.Text = "";

            if (recurrence.ByDay.Count > 0)
                txtByDay.Text = recurrence.ByDay.MultiValueList;
            else txtByDay.Text = "";

            if (recurrence.ByHour.Count > 0)
                txtByHour.Text = recurrence.ByHour.MultiValueList;
            else txtByHour.Text = "";

            if (recurrence.ByMinute.Count > 0)
                txtByMinute.Text = recurrence.ByMinute.MultiValueList;
            else txtByMinute.Text = "";

            if (recurrence.BySecond.Count > 0)
                txtBySecond.Text = recurrence.BySecond.MultiValueList;
            else txtBySecond.Text = "";

            if (recurrence.BySetPos.Count > 0)
                txtBySetPos.Text = recurrence.BySetPos.MultiValueList;
            else txtBySetPos.Text = "";
        }

        /// <summary>
        /// Reads each control into a fresh Recurrence and then encodes it. Integer lists are split
        /// on commas and parsed token by token, and non-numbers are dropped without a message. A
        /// message box appears and the encode stops on a bad count, a bad by-day token, or an
        /// exception from a list's Add.
        /// </summary>
        private void butEncode_Click(object sender, EventArgs e)
        {
            // The rule is built in a new object and assigned to the form's recurrence only at the
            // end. Any early return on bad input leaves the previously decoded or encoded rule
            // untouched.
            Recurrence rcc = new Recurrence();

            rcc.Reset();

            // The cast expects SelectedItem to be one of the boxed RecurrenceFrequence values that
            // Load added.
            rcc.Frequence = (RecurrenceFrequence)cbFrequence.SelectedItem;

            // Until and Count exclude each other here because only one radio button can be
            // checked. With No end checked, neither is set.
            if (rbRecurrenceUntil.Checked)
                rcc.Until = dtRecurrenceUntil.Value;
            else if (rbRecurrenceCount.Checked)
            {
                int iCount;
                // TryParse rejects empty or non-numeric text such as "ten", which shows the error
                // and returns before recurrence is replaced. It accepts "-5" or "0", and no range
                // check is made here. MaxLength limits typed input to three characters.
                if (int.TryParse(txtRecurrenceCount.Text, out iCount) == false)
                {
                    MessageBox.Show("Incorrect value in 'After'", "Error Encoding", MessageBoxButtons.OK, MessageBoxIcon.Error);
                    return;
                }
                rcc.Count = iCount;
            }
            // Unlike the count, a bad interval is not reported. "2" sets Interval to 2, while ""
            // or "x" leave it unset.
            int iInterval;
            // An empty or non-numeric interval leaves Interval unset on the new rule.
            if (string.IsNullOrEmpty(txtInterval.Text) == false &&
                int.TryParse(txtInterval.Text, out iInterval))
                rcc.Interval = iInterval;

            if (string.IsNullOrEmpty(txtByMonth.Text) == false)
            {
                // Split(',') keeps empty entries, so "1,,3" yields an empty string, which TryParse
                // rejects and the loop skips. TryParse also accepts surrounding spaces, so "1, 3"
                // gives 1 and 3.
                string[] words = txtByMonth.Text.Split(',');
                foreach (string s in words)
                    try
                    {
                        int val;
                        // Tokens that are not integers are skipped silently. The catch only reacts
                        // to an exception thrown by Add, which shows the message and abandons the
                        // whole encode.
                        if (int.TryParse(s, out val))
                            rcc.ByMonth.Add(val);
                    }
                    catch
                    {
                        MessageBox.Show("Incorrect value in 'By Month'", "Error Encoding", MessageBoxButtons.OK, MessageBoxIcon.Error);
                        return;
                    }
            }
            // Same parse-and-skip pattern as By month, applied to ByWeekNo.
            if (string.IsNullOrEmpty(txtByWeek.Text) == false)
            {
                string[] words = txtByWeek.Text.Split(',');
                foreach (string s in words)
                    try
                    {
                        int val;
                        if (int.TryParse(s, out val))
                            rcc.ByWeekNo.Add(val);
                    }
                    catch
                    {
                        // This message is shown for any exception from ByWeekNo.Add, whatever its
                        // cause.
                        MessageBox.Show("Incorrect value in 'By Week' or frequence MUST be YEARLY", "Error Encoding", MessageBoxButtons.OK, MessageBoxIcon.Error);
                        return;
                    }
            }
						
			// The blank first entry is a string, not an Rfc2445WeekDay, so choosing it leaves
			// WeekStart unset.
			if (cbWeekStart.SelectedItem is Rfc2445WeekDay)
			{
				// Reverses the switch in RecurrenceToGui. Both must list the same pairs, or a
				// decode followed by an encode would change the week start.
				switch ((Rfc2445WeekDay)cbWeekStart.SelectedItem)
				{
					case Rfc2445WeekDay.FR:
						rcc.WeekStart = DayOfWeek.Friday;
						break;
					case Rfc2445WeekDay.MO:
						rcc.WeekStart = DayOfWeek.Monday;
						break;
					case Rfc2445WeekDay.SA:
						rcc.WeekStart = DayOfWeek.Saturday;
						break;
					case Rfc2445WeekDay.SU:
						rcc.WeekStart = DayOfWeek.Sunday;
						break;
					case Rfc2445WeekDay.TH:
						rcc.WeekStart = DayOfWeek.Thursday;
						break;
					case Rfc2445WeekDay.TU:
						rcc.WeekStart = DayOfWeek.Tuesday;
						break;
					case Rfc2445WeekDay.WE:
						rcc.WeekStart = DayOfWeek.Wednesday;
						break;
				}
			}
			
            // By year day, and By month day below, follow the same pattern. Negative tokens such
            // as "-1" parse and are passed to Add unchanged.
            if (string.IsNullOrEmpty(txtByYearDay.Text) == false)
            {
                string[] words = txtByYearDay.Text.Split(',');
                foreach (string s in words)
                    try
                    {
                        int val;
                        if (int.TryParse(s, out val))
                            rcc.ByYearDay.Add(val);
                    }
                    catch
                    {
                        MessageBox.Show("Incorrect value in 'By Year Day'", "Error Encoding", MessageBoxButtons.OK, MessageBoxIcon.Error);
                        return;
                    }
            }
            if (string.IsNullOrEmpty(txtByMonthDay.Text) == false)
            {
                string[] words = txtByMonthDay.Text.Split(',');
                foreach (string s in words)
                    try
                    {
                        int val;
                        if (int.TryParse(s, out val))
                            rcc.ByMonthDay.Add(val);
                    }
                    catch
                    {
                        MessageBox.Show("Incorrect value in 'By Month Day'", "Error Encoding", MessageBoxButtons.OK, MessageBoxIcon.Error);
                        return;
                    }
            }
            // By day differs from the integer lists: tokens are not parsed here. An empty token
            // from "MO,,FR" or from a trailing comma therefore reaches the constructor instead of
            // being skipped.
            if (string.IsNullOrEmpty(txtByDay.Text) == false)
            {
                string[] words = txtByDay.Text.Split(',');
                foreach (string s in words)
                {
                    RecurrenceListWeekDayItem item;
                    // Each token is handed to the RecurrenceListWeekDayItem constructor as is. A
                    // constructor exception stops the encode, while the Add below runs outside the
                    // try.
                    try
                    {
                        item = new RecurrenceListWeekDayItem(s);
                    }
                    catch
                    {
                        MessageBox.Show("Incorrect value in 'By Day'", "Error Encoding", MessageBoxButtons.OK, MessageBoxIcon.Error);
                        return;
                    }
                    rcc.ByDay.Add(item);
                }
            }
            // The hour, minute, second and set-position lists below repeat the integer pattern.
            // Each has its own message, so the box at fault is named.
            if (string.IsNullOrEmpty(txtByHour.Text) == false)
            {
                string[] words = txtByHour.Text.Split(',');
                foreach (string s in words)
                    try
                    {
                        int val;
                        if (int.TryParse(s, out val))
                            rcc.ByHour.Add(val);
                    }
                    catch
                    {
                        MessageBox.Show("Incorrect value in 'By Hour'", "Error Encoding", MessageBoxButtons.OK, MessageBoxIcon.Error);
                        return;
                    }
            }
            if (string.IsNullOrEmpty(txtByMinute.Text) == false)
            {
                string[] words = txtByMinute.Text.Split(',');
                foreach (string s in words)
                    try
                    {
                        int val;
                        if (int.TryParse(s, out val))
                            rcc.ByMinute.Add(val);
                    }
                    catch
                    {
                        MessageBox.Show("Incorrect value in 'By Minute'", "Error Encoding", MessageBoxButtons.OK, MessageBoxIcon.Error);
                        return;
                    }
            }
            if (string.IsNullOrEmpty(txtBySecond.Text) == false)
            {
                string[] words = txtBySecond.Text.Split(',');
                foreach (string s in words)
                    try
                    {
                        int val;
                        if (int.TryParse(s, out val))
                            rcc.BySecond.Add(val);
                    }
                    catch
                    {
                        MessageBox.Show("Incorrect value in 'By Second'", "Error Encoding", MessageBoxButtons.OK, MessageBoxIcon.Error);
                        return;
                    }
            }
            if (string.IsNullOrEmpty(txtBySetPos.Text) == false)
            {
                string[] words = txtBySetPos.Text.Split(',');
                foreach (string s in words)
                    try
                    {
                        int val;
                        if (int.TryParse(s, out val))
                            rcc.BySetPos.Add(val);
                    }
                    catch
                    {
                        MessageBox.Show("Incorrect value in 'By Set Pos'", "Error Encoding", MessageBoxButtons.OK, MessageBoxIcon.Error);
                        return;
                    }
            }
            // From here on, the date queries use this rule. The encoding fields are not refreshed
            // from it, so they keep exactly what was typed.
            recurrence = rcc;
            // Encode must run before RuleToGui, which reads the Rule text that Encode produces.
            recurrence.Encode();
            RuleToGui();
        }

        /// <summary>
        /// Only the rule box is written, and nothing is parsed. The fields and the rule text can
        /// differ until Decode is clicked.
        /// </summary>
        private void RuleToGui()
        {
            txtRule.Text = recurrence.Rule;
        }

        /// <summary>
        /// Lists every date the current rule yields between the two pickers. The results replace
        /// the previous ones in all three views.
        /// </summary>
        private void butGetAllDates_Click(object sender, EventArgs e)
        {
            ClearResults();
            // A null or empty result shows a single "No dates" line instead of an empty list.
            List<DateTime> dates = recurrence.GetAllDates(dtStart.Value, dtEnd.Value);
            if (dates != null && dates.Count > 0)
            {
                foreach (DateTime dt in dates)
                    AddResult(dt);
            }
            else AddResult("No dates");
        }

        /// <summary>
        /// Asks for a single occurrence within the same window as All Dates and shows only that one
        /// result.
        /// </summary>
        private void butGetNextDate_Click(object sender, EventArgs e)
        {
            ClearResults();
            // A null result means no occurrence was found between the start and end pickers.
            DateTime? aDate = recurrence.GetNextDate(dtStart.Value, dtEnd.Value);
            if (aDate != null)
                AddResult((DateTime)aDate);
            else AddResult("No next date");
        }

        /// <summary>
        /// Results arrive through samples_OnResult while RunAll is still running, not from a return
        /// value.
        /// </summary>
        private void butRunSamples_Click(object sender, EventArgs e)
        {
            ClearResults();
            // Any exception from RunAll is shown as a message box, and sample lines already added
            // by OnResult stay in the lists.
            try
            {
                samples.RunAll();
            }
            catch (Exception err)
            {
                // ToString includes the exception type and stack trace, not just the message as in
                // butEncodeSimpleRecurrence_Click.
                MessageBox.Show(err.ToString());
            }
        }

        /// <summary>
        /// One line is added per sample, marked OK or ERROR by the comparison done in TestSample.
        /// </summary>
        void samples_OnResult(SampleRecurrence sample, List<DateTime> results, bool resultOk)
        {
            if (resultOk)
                AddResult("[OK] " + sample.Title + " : " + sample.RRULE);
            else AddResult("[ERROR] " + sample.Title + " : " + sample.RRULE);
        }

        /// <summary>
        /// Copies the selected sample's rule and dates into the controls and decodes the rule. The
        /// sample is not run, so All Dates or Next Date must be clicked to see its output.
        /// </summary>
        private void butSelectSample_Click(object sender, EventArgs e)
        {
            // SelectedIndex is -1 when the sample list is empty, and then nothing changes.
            if (cbSamples.SelectedIndex != -1)
            {
                SampleRecurrence sample = (SampleRecurrence)cbSamples.SelectedItem;
                txtRule.Text = sample.RRULE;
                // DTSTART is copied every time, replacing the start picker's value.
                dtStart.Value = sample.DTSTART;
                // Samples without DTEND keep the end date currently in the picker.
                if (sample.DTEND != null)
                    dtEnd.Value = (DateTime)sample.DTEND;
                butDecode_Click(null, null);
            }
        }

        /// <summary>
        /// The simple recurrence control on the second tab builds its own rule text. That text goes
        /// only to the read-only box on that tab and is not decoded into the main recurrence.
        /// </summary>
        private void butEncodeSimpleRecurrence_Click(object sender, EventArgs e)
        {
            // When GetRule throws, only the message is shown and the rule box keeps its previous
            // text.
            try
            {
                txtSimpleRule.Text = simpleRecurrence1.GetRule();
            }
            catch (Exception err)
            {
                MessageBox.Show("Error encoding rule : " + err.Message);
            }
        }

        #region Result

        /// <summary>
        /// All three views are cleared together so they keep holding the same entries. Clearing the
        /// tree also drops its year keys, so the next AddResult builds fresh year nodes.
        /// </summary>
        private void ClearResults()
        {
            lstDate.Items.Clear();
            lvDate.Items.Clear();
            tvDate.Nodes.Clear();
        }

        /// <summary>
        /// All three views are filled on every call, so switching views needs no recomputation. In
        /// the tree, dates are grouped Year, then Month, then Day, keyed by unpadded numbers; 5
        /// March 2024 at 09:30 goes under "2024", "3", "5". Existing nodes are reused, so several
        /// times on one day share a day node.
        /// </summary>
        private void AddResult(DateTime date)
        {
            TreeNode node, nodeMonth, nodeDay;

            node = new TreeNode(date.Year.ToString());

            // The list box and list view get the same text, in the same format string as the date
            // pickers' CustomFormat.
            lstDate.Items.Add(date.ToString("dd/MM/yyyy HH:mm:ss"));
            lvDate.Items.Add(date.ToString("dd/MM/yyyy HH:mm:ss"));

            // ContainsKey and the indexer look nodes up by Name. Nodes.Add(key, text) sets Name to
            // the same unpadded number as the text, so the lookups find the nodes this method
            // created.
            if (tvDate.Nodes.ContainsKey(date.Year.ToString()))
            {
                node = tvDate.Nodes[date.Year.ToString()];
                if (node.Nodes.ContainsKey(date.Month.ToString()))
                {
                    nodeMonth = node.Nodes[date.Month.ToString()];
                    if (nodeMonth.Nodes.ContainsKey(date.Day.ToString()))
                    {
                        nodeDay = nodeMonth.Nodes[date.Day.ToString()];
                    }
                    else
                    {
                        nodeDay = nodeMonth.Nodes.Add(date.Day.ToString(), date.Day.ToString());
                    }
                }
                else
                {
                    // A new month under an existing year needs a new day node too, since that day
                    // cannot exist yet.
                    nodeMonth = node.Nodes.Add(date.Month.ToString(), date.Month.ToString());
                    nodeDay = nodeMonth.Nodes.Add(date.Day.ToString(), date.Day.ToString());
                }
            }
            else
            {
                // A year not yet in the tree gets its whole year, month and day chain built at
                // once.
                node = tvDate.Nodes.Add(date.Year.ToString(), date.Year.ToString());
                nodeMonth = node.Nodes.Add(date.Month.ToString(), date.Month.ToString());
                nodeDay = nodeMonth.Nodes.Add(date.Day.ToString(), date.Day.ToString());
            }
            // The leaf holds the full timestamp, in the same format as the list box entries.
            nodeDay.Nodes.Add(date.ToString("dd/MM/yyyy HH:mm:ss"));
        }

        /// <summary>
        /// A message is added to the tree as a root node outside the year keys, so a later date
        /// with the same year text cannot find it by key.
        /// </summary>
        private void AddResult(string msg)
        {
            // The string goes to all three views, so the message appears whichever view is
            // visible.
            lstDate.Items.Add(msg);
            lvDate.Items.Add(msg);
            tvDate.Nodes.Add(msg);
        }
        #endregion

        /// <summary>
        /// Each of the three view buttons shows one view and hides the other two. The list box is
        /// visible at first, because the designer hides the list view and the tree.
        /// </summary>
        private void butDetailView_Click(object sender, EventArgs e)
        {
            lstDate.Visible = true;
            lvDate.Visible = false;
            tvDate.Visible = false;
        }

        private void butListView_Click(object sender, EventArgs e)
        {
            lstDate.Visible = false;
            lvDate.Visible = true;
            tvDate.Visible = false;
        }

        private void butTreeView_Click(object sender, EventArgs e)
        {
            lstDate.Visible = false;
            lvDate.Visible = false;
            tvDate.Visible = true;
        }

        /// <summary>
        /// rbRecurrenceCount has no CheckedChanged handler. The three buttons share groupBox1, so
        /// checking Count unchecks NoEnd or Until, and the CheckedChanged of whichever of these two
        /// changes state calls CheckRecurrenceEnd.
        /// </summary>
        private void rbRecurrenceNoEnd_CheckedChanged(object sender, EventArgs e)
        {
            CheckRecurrenceEnd();
        }

        private void rbRecurrenceUntil_CheckedChanged(object sender, EventArgs e)
        {
            CheckRecurrenceEnd();
        }

        /// <summary>
        /// Both end inputs are disabled first, then only the one matching the checked radio button
        /// is enabled. With "No end" checked, both stay disabled.
        /// </summary>
        private void CheckRecurrenceEnd()
        {
            // With both disabled first, the else chain only has to enable one input. A count typed
            // earlier stays in its box, just disabled, when Until is chosen.
            dtRecurrenceUntil.Enabled = false;
            txtRecurrenceCount.Enabled = false;
            if (rbRecurrenceUntil.Checked)
                dtRecurrenceUntil.Enabled = true;
            else if (rbRecurrenceCount.Checked)
                txtRecurrenceCount.Enabled = true;
        }

        #region Controls

        Button butDecode;
        private System.Windows.Forms.ListBox lstDate;
        private System.Windows.Forms.Label label3;
        private System.Windows.Forms.Label label2;
        private System.Windows.Forms.TextBox txtRule;
        private System.Windows.Forms.Button butEncode;
        private System.Windows.Forms.Button butExit;
        private System.Windows.Forms.GroupBox groupBox1;
        private System.Windows.Forms.GroupBox groupBox2;
        private System.Windows.Forms.Label label1;
        private System.Windows.Forms.ComboBox cbFrequence;
        private System.Windows.Forms.RadioButton rbRecurrenceNoEnd;
        private System.Windows.Forms.DateTimePicker dtRecurrenceUntil;
        private System.Windows.Forms.TextBox txtRecurrenceCount;
        private System.Windows.Forms.Label label6;
        private System.Windows.Forms.RadioButton rbRecurrenceCount;
        private System.Windows.Forms.RadioButton rbRecurrenceUntil;
        private System.Windows.Forms.Label label4;
        private System.Windows.Forms.DateTimePicker dtEnd;
        private System.Windows.Forms.DateTimePicker dtStart;
        private System.Windows.Forms.Label label7;
        private System.Windows.Forms.GroupBox groupBox3;
        private System.Windows.Forms.TextBox txtInterval;
        private System.Windows.Forms.Label label9;
        private System.Windows.Forms.Label label12;
        private System.Windows.Forms.TextBox txtByWeek;
        private System.Windows.Forms.Label label11;
        private System.Windows.Forms.TextBox txtByMonth;
        private System.Windows.Forms.Label label10;
        private System.Windows.Forms.Label label14;
        private System.Windows.Forms.Label label13;
        private System.Windows.Forms.ComboBox cbWeekStart;
        private System.Windows.Forms.ComboBox cbSamples;
        private System.Windows.Forms.Label label15;
        private System.Windows.Forms.Button butSelectSample;
        private System.Windows.Forms.TabControl tabControl1;
        private System.Windows.Forms.TabPage tabPage1;
        private System.Windows.Forms.TabPage tabPage2;
        private System.Windows.Forms.Label label19;
        private System.Windows.Forms.TextBox txtByMonthDay;
        private System.Windows.Forms.Label label18;
        private System.Windows.Forms.Label label17;
        private System.Windows.Forms.TextBox txtByYearDay;
        private System.Windows.Forms.Label label16;
        private System.Windows.Forms.Label label20;
        private System.Windows.Forms.TextBox txtByDay;
        private System.Windows.Forms.Label label21;
        private System.Windows.Forms.Label label25;
        private System.Windows.Forms.Label label23;
        private System.Windows.Forms.TextBox txtBySecond;
        private System.Windows.Forms.TextBox txtByMinute;
        private System.Windows.Forms.TextBox txtByHour;
        private System.Windows.Forms.TextBox txtBySetPos;
        private System.Windows.Forms.Label label28;
        private System.Windows.Forms.Label label26;
        private System.Windows.Forms.Label label24;
        private System.Windows.Forms.Label label22;
        private System.Windows.Forms.Label label27;
        private System.Windows.Forms.Label label29;

        /// <summary>
        /// Created in Load, reset and refilled in place by butDecode_Click, and replaced by a new
        /// object in butEncode_Click. The date queries and RuleToGui read it, so it must not be
        /// null once Load has finished.
        /// </summary>
        Recurrence recurrence;
        private System.Windows.Forms.TreeView tvDate;
        private System.Windows.Forms.ToolStrip toolStrip1;
        private System.Windows.Forms.ToolStripButton butDetailView;
        private System.Windows.Forms.ToolStripButton butListView;
        private System.Windows.Forms.ToolStripButton butTreeView;
        private System.Windows.Forms.ToolStripSeparator toolStripSeparator1;
        private System.Windows.Forms.ToolStripButton butGetAllDates;
        private System.Windows.Forms.ToolStripButton butGetNextDate;
        private System.Windows.Forms.ToolStripButton butRunSamples;

        private System.Windows.Forms.ListView lvDate;

        #endregion

        /// <summary>
        /// Placed on the second tab by InitializeComponent. Only butEncodeSimpleRecurrence_Click
        /// reads it.
        /// </summary>
        private SimpleRecurrence simpleRecurrence1;
        private System.Windows.Forms.TextBox txtSimpleRule;
        private System.Windows.Forms.Label label30;
        private System.Windows.Forms.Button butEncodeSimpleRecurrence;
    }
}
