/*
 * Declares the logging contract and its flag levels. All (31) is the bitwise OR of the five levels
 * 1, 2, 4, 8 and 16, so masks such as Warning|Error (24) combine freely.
 */
using System;

namespace DorsaNia.API
{
    [Flags]
    public enum LoggerLevel
    {
        Debug = 1,
        Information = 2,
        Message = 4,
        Warning = 8,
        Error = 16,
        All = 31
    }

    public interface ILogger
    {
        void Initialize(LoggerContext ctx);
        void Write(LoggerLevel level, string message);
        void Write(LoggerLevel level, string message, int messageId);
        void Write(LoggerLevel level, string message, int messageId, int category);
        void Write(LoggerLevel level, string message, int messageId, int category, byte[] data);
        void Write(LoggerLevel level, string message, Exception ex);
        void Write(LoggerLevel level, string message, int messageId, Exception ex);
        void Write(LoggerLevel level, string message, int messageId, int category, Exception ex);
    }
}
