using System;
using System.Configuration;

using DorsaNia.API;

namespace DorsaNia
{
    /// <summary>
    /// Configuration of an event generator
    /// </summary>
    class GeneratorConfiguration : ConfigurationSection
    {
        /// <summary>
        /// Name of an event generator
        /// </summary>
        [ConfigurationProperty("name", IsRequired = true, IsKey = true)]
        public string GeneratorName
        {
            get
            {
                // The cast assumes the required key was validated on load; reading it before the
                // section is populated yields null rather than throwing.
                return (string)this["name"];
            }
            set
            {
                this["name"] = value;
            }
        }

        /// <summary>
        /// Type of an event generator
        /// </summary>
        [ConfigurationProperty("type", IsRequired = true)]
        public string GeneratorType
        {
            get
            {
                return (string)this["type"];
            }
            set
            {
                this["type"] = value;
            }
        }

        /// <summary>
        /// Priority of building a event
        /// </summary>
        [ConfigurationProperty("eventPriority", IsRequired = false, DefaultValue = EventPriority.Normal)]
        public EventPriority EventPriority
        {
            get
            {
                // The stored boxed value is always an EventPriority because the property type
                // drives conversion, so when the attribute is absent this returns Normal from
                // DefaultValue.
                return (EventPriority)this["eventPriority"];
            }
            set
            {
                this["eventPriority"] = value;
            }
        }

        /// <summary>
        /// If the generator can be interrupt
        /// </summary>
        [ConfigurationProperty("useInterrupt", IsRequired = false, DefaultValue = false)]
        public bool UseInterrupt
        {
            get
            {
                // When the attribute is omitted this returns the DefaultValue false, so the
                // generator is not interruptible unless configured.
                return (bool)this["useInterrupt"];
            }
            set
            {
                this["useInterrupt"] = value;
            }
        }

        /// <summary>
		/// Settings of the event generator
		/// </summary>
		[ConfigurationProperty("settings", IsRequired=false)]
        public SettingsConfiguration GeneratorSettings
        {
            get
            {
                // Not required, so a missing settings element still yields an element built from
                // SettingsConfiguration's own defaults rather than null.
                return (SettingsConfiguration)this["settings"];
            }
            set
            {
                this["settings"] = value;
            }
        }
    }



    /// <summary>
    /// Event arguments
    /// </summary>
    class ConsoleLoggerEventArgs : EventArgs
    {
        private LoggerLevel level;
        private string message;
        private Exception exception;
        private byte[] data;
        private int messageId;
        private int category;

        /// <summary>
        /// Every field starts at its neutral value, so each Write overload sets only what it
        /// receives; the rest stay Debug, null or zero.
        /// </summary>
        public ConsoleLoggerEventArgs()
        {
            level = LoggerLevel.Debug;
            message = null;
            exception = null;
            data = null;
            messageId = 0;
            category = 0;
        }

        public LoggerLevel Level
        {
            get { return level; }
            set { level = value; }
        }

        public string Message
        {
            get { return message; }
            set { message = value; }
        }

        public Exception Exception
        {
            get { return exception; }
            set { exception = value; }
        }

        public byte[] Data
        {
            get { return data; }
            set { data = value; }
        }

        public int Category
        {
            get { return category; }
            set { category = value; }
        }

        public int MessageId
        {
            get { return messageId; }
            set { messageId = value; }
        }
    }


    /// <summary>
    /// Delegate for the log output
    /// </summary>
    delegate void OnWriteLog(object sender, ConsoleLoggerEventArgs e);

    /// <summary>
    /// Logger that renders nothing itself; every Write overload builds one event argument and hands
    /// it to the subscribers of WriteLog on the calling thread.
    /// </summary>
    class ConsoleLogger : ILogger
    {
        /// <summary>
        /// Event to output the log
        /// </summary>
        private event OnWriteLog OnWriteLog;


        #region ILogger members

        /// <summary>
        /// The context is ignored; this logger needs no setup and only forwards entries to
        /// subscribers.
        /// </summary>
        public void Initialize(LoggerContext init)
        {
        }

        /// <summary>
        /// Write a log
        /// </summary>
        /// <param name="level">Level of the log (error, debug, warn ...)</param>
        /// <param name="message">Message of errors</param>
        public void Write(LoggerLevel level, string message)
        {
            // Only level and message are set here; MessageId and Category stay 0, Exception and
            // Data stay null.
            ConsoleLoggerEventArgs e = new ConsoleLoggerEventArgs();

            e.Level = level;
            e.Message = message;

            SendLog(e);
        }

        /// <summary>
        /// Write a log
        /// </summary>
        /// <param name="level">Level of the log (error, debug, warn ...)</param>
        /// <param name="message">Message of errors</param>
        /// <param name="messageId">Message id of an error</param>
        public void Write(LoggerLevel level, string message, int messageId)
        {
            ConsoleLoggerEventArgs e = new ConsoleLoggerEventArgs();

            e.Level = level;
            e.Message = message;
            e.MessageId = messageId;

            SendLog(e);
        }
     
        /// <summary>
        /// Write a log
        /// </summary>
        /// <param name="level">Level of the log (error, debug, warn ...)</param>
        /// <param name="message">Message of errors</param>
        /// <param name="messageId">Message id of an error</param>
        /// <param name="category">Category of a log</param>
        public void Write(LoggerLevel level, string message, int messageId, int category)
        {
            ConsoleLoggerEventArgs e = new ConsoleLoggerEventArgs();

            e.Level = level;
            e.Message = message;
            e.MessageId = messageId;
            e.Category = category;

            SendLog(e);
        }

        /// <summary>
        /// Write a log
        /// </summary>
        /// <param name="level">Level of the log (error, debug, warn ...)</param>
        /// <param name="message">Message of errors</param>
        /// <param name="messageId">Message id of an error</param>
        /// <param name="category">Category of a log</param>
        /// <param name="data">Raw data of an error</param>
        public void Write(LoggerLevel level, string message, int messageId, int category, byte[] data)
        {
            // The data array is passed by reference, so a caller that changes it later changes
            // what listeners see.
            ConsoleLoggerEventArgs e = new ConsoleLoggerEventArgs();

            e.Level = level;
            e.Message = message;
            e.MessageId = messageId;
            e.Category = category;
            e.Data = data;

            SendLog(e);
        }

        /// <summary>
        /// Write a log
        /// </summary>
        /// <param name="level">Level of the log (error, debug, warn ...)</param>
        /// <param name="message">Message of errors</param>
        /// <param name="ex">Exception of the log</param>
        public void Write(LoggerLevel level, string message, Exception ex)
        {
            // Pairs an exception with the message; MessageId and Category stay 0 so listeners
            // cannot tell them apart from an explicit zero.
            ConsoleLoggerEventArgs e = new ConsoleLoggerEventArgs();

            e.Level = level;
            e.Message = message;
            e.Exception = ex;

            SendLog(e);
        }


        /// <summary>
        /// Write a log
        /// </summary>
        /// <param name="level">Level of the log (error, debug, warn ...)</param>
        /// <param name="message">Message of errors</param>
        /// <param name="messageId">Message id of an error</param>
        /// <param name="ex">Exception of an error</param>
        public void Write(LoggerLevel level, string message, int messageId, Exception ex)
        {
            ConsoleLoggerEventArgs e = new ConsoleLoggerEventArgs();

            e.Level = level;
            e.Message = message;
            e.MessageId = messageId;
            e.Exception = ex;

            SendLog(e);
        }

        /// <summary>
        /// Write a log
        /// </summary>
        /// <param name="level">Level of the log (error, debug, warn ...)</param>
        /// <param name="message">Message of errors</param>
        /// <param name="messageId">Message id of an error</param>
        /// <param name="category">Category of a log</param>
        /// <param name="ex">Exception of an error</param>
        public void Write(LoggerLevel level, string message, int messageId, int category, Exception ex)
        {
            ConsoleLoggerEventArgs e = new ConsoleLoggerEventArgs();

            e.Level = level;
            e.Message = message;
            e.MessageId = messageId;
            e.Category = category;
            e.Exception = ex;

            SendLog(e);
        }


        /// <summary>
        /// Listen the log output
        /// </summary>
        public event OnWriteLog WriteLog
        {
            add
            {
                // The private event is exposed only through these accessors, so outside code can
                // subscribe or unsubscribe but never raise it or clear other listeners.
                OnWriteLog += value;
            }

            remove
            {
                OnWriteLog -= value;
            }
        }
        #endregion

        protected void SendLog(ConsoleLoggerEventArgs e)
        {
            // Copying the delegate first keeps a listener removed on another thread between the
            // null check and the call from causing a NullReferenceException.
            OnWriteLog log = OnWriteLog;
            // With no listener attached, log entries are dropped silently.
            if (log != null)
                log(this, e);
        }

        private object forlock = new object();
    }
}
