using System;
using System.Collections.Generic;
using DorsaNia.API;

namespace DorsaNia
{
    /// <summary>
    /// Logger that writes each log to every logger added to it.
    /// Writes are serialized: the loggers added need not be thread-safe.
    /// </summary>
    internal class LoggerAggregate : ILogger
    {
        private List<ILogger> loggers = new List<ILogger>();
        private object forlock = new object();

        /// <summary>
        /// Add a logger, before or after Initialize of the service
        /// </summary>
        public void Add(ILogger logger)
        {
            lock (forlock)
            {
                loggers.Add(logger);
            }
        }

        /// <summary>
        /// Hands one write to every logger, one write at a time
        /// </summary>
        private void Each(Action<ILogger> write)
        {
            lock (forlock)
            {
                foreach (ILogger logger in loggers) { write(logger); }
            }
        }

        #region ILogger members

        /// <summary>
        /// The loggers added are initialized by their owner
        /// </summary>
        public void Initialize(LoggerContext ctx)
        {
        }

        public void Write(LoggerLevel level, string message)
        {
            Each(logger => logger.Write(level, message));
        }

        public void Write(LoggerLevel level, string message, int messageId)
        {
            Each(logger => logger.Write(level, message, messageId));
        }

        public void Write(LoggerLevel level, string message, int messageId, int category)
        {
            Each(logger => logger.Write(level, message, messageId, category));
        }

        public void Write(LoggerLevel level, string message, int messageId, int category, byte[] data)
        {
            Each(logger => logger.Write(level, message, messageId, category, data));
        }

        public void Write(LoggerLevel level, string message, Exception ex)
        {
            Each(logger => logger.Write(level, message, ex));
        }

        public void Write(LoggerLevel level, string message, int messageId, Exception ex)
        {
            Each(logger => logger.Write(level, message, messageId, ex));
        }

        public void Write(LoggerLevel level, string message, int messageId, int category, Exception ex)
        {
            Each(logger => logger.Write(level, message, messageId, category, ex));
        }
        #endregion
    }
}
