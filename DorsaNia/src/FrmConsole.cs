/*
 * Hosts a CoreService inside a Windows Forms window. Initialize builds the service with a console
 * logger whose entries are formatted and appended to the text box on the UI thread. The Start and
 * Stop buttons call ConsoleStart and ConsoleStop. If the window is closed while the service runs,
 * the close is cancelled, a stop is requested, and a 500 ms timer polls IsRunning until it can
 * close the window. Initialize must run before Start is clicked, because the click handler uses
 * the service it creates.
 */
using System;
using System.Text;
using System.Windows.Forms;

namespace DorsaNia
{
    /// <summary>
    /// Window running the service in-process instead of under the service control manager
    /// </summary>
    public class FrmConsole : Form
    {
        #region Windows Form Designer generated code

        private System.ComponentModel.IContainer components;

        /// <summary>
        /// Clean up any resources being used.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            // The timer is created with this container, so disposing the container also disposes
            // tmStopped.
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
            this.txtLog = new System.Windows.Forms.TextBox();
            this.butStart = new System.Windows.Forms.Button();
            this.butStop = new System.Windows.Forms.Button();
            this.tmStopped = new System.Windows.Forms.Timer(this.components);
            this.SuspendLayout();
            // 
            // txtLog
            // 
            this.txtLog.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom)
                        | System.Windows.Forms.AnchorStyles.Left)
                        | System.Windows.Forms.AnchorStyles.Right)));
            this.txtLog.Location = new System.Drawing.Point(12, 41);
            this.txtLog.Multiline = true;
            this.txtLog.Name = "txtLog";
            this.txtLog.ReadOnly = true;
            this.txtLog.ScrollBars = System.Windows.Forms.ScrollBars.Both;
            this.txtLog.Size = new System.Drawing.Size(760, 508);
            this.txtLog.TabIndex = 2;
            this.txtLog.WordWrap = false;
            // 
            // butStart
            // 
            this.butStart.Location = new System.Drawing.Point(12, 12);
            this.butStart.Name = "butStart";
            this.butStart.Size = new System.Drawing.Size(75, 23);
            this.butStart.TabIndex = 0;
            this.butStart.Text = "Start";
            this.butStart.UseVisualStyleBackColor = true;
            this.butStart.Click += new System.EventHandler(this.butStart_Click);
            // 
            // butStop
            // 
            this.butStop.Enabled = false;
            this.butStop.Location = new System.Drawing.Point(93, 12);
            this.butStop.Name = "butStop";
            this.butStop.Size = new System.Drawing.Size(75, 23);
            this.butStop.TabIndex = 1;
            this.butStop.Text = "Stop";
            this.butStop.UseVisualStyleBackColor = true;
            this.butStop.Click += new System.EventHandler(this.butStop_Click);
            // 
            // tmStopped
            // 
            this.tmStopped.Interval = 500;
            this.tmStopped.Tick += new System.EventHandler(this.tmStopped_Tick);
            // 
            // FrmConsole
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.ClientSize = new System.Drawing.Size(784, 561);
            this.Controls.Add(this.butStop);
            this.Controls.Add(this.butStart);
            this.Controls.Add(this.txtLog);
            this.Name = "FrmConsole";
            this.Text = "DorsaNia";
            this.FormClosing += new System.Windows.Forms.FormClosingEventHandler(this.FrmConsole_FormClosing);
            this.ResumeLayout(false);
            this.PerformLayout();

        }

        #endregion

        private System.Windows.Forms.TextBox txtLog;
        private System.Windows.Forms.Button butStart;
        private System.Windows.Forms.Button butStop;
        private System.Windows.Forms.Timer tmStopped;

        /// <summary>
        /// the service run by the window
        /// </summary>
        private CoreService service;

        /// <summary>
        /// MainCore's thread runs once, so a started service is never started again
        /// </summary>
        private bool started;

        public FrmConsole()
        {
            InitializeComponent();
        }

        /// <summary>
        /// Create and initialize the service, its log shown in the window
        /// </summary>
        /// <param name="serviceName">name of the service in the configuration</param>
        public void Initialize(string serviceName)
        {
            this.Text = "DorsaNia - " + serviceName;

            ConsoleLogger logger = new ConsoleLogger();
            logger.WriteLog += new OnWriteLog(logger_WriteLog);

            service = new CoreService();
            service.ServiceName = serviceName;
            service.ConsoleRegister(logger);
            service.Initialize(true);
        }

        #region events handler

        void logger_WriteLog(object sender, ConsoleLoggerEventArgs e)
        {
            StringBuilder line = new StringBuilder();
            // Gives lines such as "2024-01-31 13:05:09.042 [Error] message : exception text"; the
            // time is taken when the entry is formatted, not when it is shown.
            line.Append(DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss.fff") + " [" + e.Level.ToString() + "] " + e.Message);
            if (e.Exception != null)
            {
                line.Append(" : " + e.Exception.ToString());
            }
            line.Append(Environment.NewLine);

            // entries come from generator and receiver threads too
            if (this.InvokeRequired)
            {
                // BeginInvoke queues the append without making the logging thread wait for the UI
                // thread.
                this.BeginInvoke(new Action<string>(AppendLog), line.ToString());
            }
            else
            {
                AppendLog(line.ToString());
            }
        }

        private void AppendLog(string line)
        {
            // A queued append can run after the window has been torn down, so a disposed text box
            // is skipped.
            if (!txtLog.IsDisposed)
            {
                txtLog.AppendText(line);
            }
        }

        private void butStart_Click(object sender, EventArgs e)
        {
            // Lets FormClosing tell a window that never started the service from one that must
            // wait for a stop.
            started = true;
            butStart.Enabled = false;
            butStop.Enabled = true;
            service.ConsoleStart(new string[0]);
        }

        private void butStop_Click(object sender, EventArgs e)
        {
            // The stop is requested only once, and Start stays disabled because the service cannot
            // start again.
            butStop.Enabled = false;
            service.ConsoleStop();
        }

        /// <summary>
        /// A running service is stopped before the window closes
        /// </summary>
        private void FrmConsole_FormClosing(object sender, FormClosingEventArgs e)
        {
            if (started && service.IsRunning)
            {
                e.Cancel = true;
                // If Stop was already clicked, only the polling timer is started.
                if (butStop.Enabled)
                {
                    butStop_Click(sender, e);
                }
                tmStopped.Start();
            }
        }

        private void tmStopped_Tick(object sender, EventArgs e)
        {
            if (!service.IsRunning)
            {
                tmStopped.Stop();
                // Close raises FormClosing again; IsRunning is now false, so the close is no
                // longer cancelled.
                Close();
            }
        }

        #endregion
    }
}
