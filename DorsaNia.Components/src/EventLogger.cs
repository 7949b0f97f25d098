/*
 * Writes logger output to the Windows event log. Initialize picks the log and source names from
 * the "journal" and "source" settings, falling back to the service name, and registers the source
 * under that log when needed. WriteInternal then drops entries outside the filter level and writes
 * the rest under that source with a mapped entry type.
 */
using System;
using System.Diagnostics;
using DorsaNia.API;

namespace DorsaNia.Components
{
    public class EventLogger : BaseLogger
    {
        private string journalName;
        private string sourceName;

        public override void Initialize(LoggerContext ctx)
        {
            base.Initialize(ctx);
            // Only a null attribute falls back to the service name; an empty string is kept as the
            // name.
            journalName = context.Initialization.GetAttribute("journal");
            if (journalName == null)
                journalName = context.ServiceContext.Name;
            sourceName = context.Initialization.GetAttribute("source");
            if (sourceName == null)
                sourceName = context.ServiceContext.Name;

            bool createIfNotExist;
            // A missing or unparseable value counts as true, so registration stays on unless the
            // setting parses to false.
            if (Boolean.TryParse(context.Initialization.GetAttribute("createIfNotExist"), out createIfNotExist) == false)
                createIfNotExist = true;

            if (createIfNotExist == true)
            {
                if (EventLog.SourceExists(sourceName) == false)
                    EventLog.CreateEventSource(sourceName, journalName);
                else
                {
                    // "." is the local machine. A source already bound to another log, compared
                    // case-insensitively, is deleted and registered again under journalName so
                    // writes land in the configured log.
                    string source = EventLog.LogNameFromSourceName(sourceName, ".");
                    if (String.Compare(source, journalName, true) != 0)
                    {
                        EventLog.DeleteEventSource(sourceName);
                        EventLog.CreateEventSource(sourceName, journalName);
                    }
                }
            }
        }

        protected override void WriteInternal(LoggerLevel level, String Message, int MessageId, int Category, byte[] data, Exception ex)
        {
            // filterLevel acts as a bit mask: a level is written only when it shares a bit with
            // it.
            if ((level & filterLevel) == 0)
                return;
            EventLogEntryType etype;
            switch (level)
            {
                case LoggerLevel.Warning:
                    etype = EventLogEntryType.Warning;
                    break;
                case LoggerLevel.Error:
                    etype = EventLogEntryType.Error;
                    break;
                default:
                    etype = EventLogEntryType.Information;
                    break;
            }

            // The exception dump is appended to the message text, and Category is narrowed to
            // short as WriteEntry requires.
            EventLog.WriteEntry(sourceName, Message + base.DumpRecursiveException(ex), etype, MessageId, (short)Category, data);
        }
    }
}
