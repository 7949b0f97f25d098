using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Threading;
using DorsaNia.API;

namespace DorsaNia.Tests
{
    /// <summary>
    /// Lines written by the test plug-ins, one file shared by the threads of a process
    /// </summary>
    public static class Record
    {
        private static object forlock = new object();

        public static void Append(string file, string line)
        {
            lock (forlock)
            {
                File.AppendAllText(file, line + "\n");
            }
        }

        public static string[] Read(string file)
        {
            lock (forlock)
            {
                if (!File.Exists(file))
                    return new string[0];
                using (var reader = new StreamReader(new FileStream(file, FileMode.Open, FileAccess.Read, FileShare.ReadWrite | FileShare.Delete)))
                {
                    return reader.ReadToEnd().Split(new[] { '\n' }, StringSplitOptions.RemoveEmptyEntries);
                }
            }
        }
    }

    /// <summary>
    /// Event of ListGenerator; its end in a group is recorded as "terminate group data code"
    /// </summary>
    public class TestEvent : GeneratorEvent, IEventTerminate
    {
        private string file;

        public TestEvent(string sn, string gn, EventPriority dp, string data, string file)
            : base(sn, gn, dp)
        {
            Data = data;
            this.file = file;
        }

        public string Data { get; private set; }

        public void Terminate(EventContext eventContext, EndCode code, ILogger logger)
        {
            Record.Append(file, "terminate " + eventContext.GroupContext.Name + " " + Data + " " + code);
        }
    }

    /// <summary>
    /// Raises at once the events of setting "events" ("data:Priority,..."), then ends;
    /// setting "file" is where the events record their end.
    /// </summary>
    public class ListGenerator : BaseGenerator
    {
        public override void Run()
        {
            foreach (string item in context.Initialization.GetAttribute("events").Split(','))
            {
                string[] parts = item.Split(':');
                EventPriority priority = parts.Length > 1 ? (EventPriority)Enum.Parse(typeof(EventPriority), parts[1]) : EventPriority.Normal;
                OnNewEvent(context.GetNewGeneratorEvent(typeof(TestEvent), new object[] { parts[0], context.Initialization.GetAttribute("file") }, priority));
            }
        }
    }

    /// <summary>
    /// Ignores the stop request: runs until its thread is aborted
    /// </summary>
    public class StuckGenerator : BaseGenerator
    {
        public override void Run()
        {
            Thread.Sleep(Timeout.Infinite);
        }
    }

    /// <summary>
    /// Records "start name data" and "end name data" in setting "file", runs "delay" ms, and stops
    /// the sequence on the event whose data is setting "stopOn"
    /// </summary>
    public class RecordReceiver : BaseReceiver
    {
        public override void Run(GeneratorEvent generatorEvent, EventContext eventContext)
        {
            string data = ((TestEvent)generatorEvent).Data;
            string file = context.Initialization.GetAttribute("file");
            Record.Append(file, "start " + context.Name + " " + data);
            Thread.Sleep(int.Parse(context.Initialization.GetAttribute("delay") ?? "0"));
            if (data == context.Initialization.GetAttribute("stopOn"))
                eventContext.ReceiverReturn = ConditionalReturn.StopSequence;
            Record.Append(file, "end " + context.Name + " " + data);
        }

        public override void Terminate()
        {
            Record.Append(context.Initialization.GetAttribute("file"), "terminated " + context.Name);
        }
    }

    /// <summary>Settings of a plug-in, written "key=value;key=value".</summary>
    internal class TestSettings : IInitialization
    {
        readonly Dictionary<string, string> values = new Dictionary<string, string>();

        public TestSettings(string pairs)
        {
            foreach (string p in pairs.Split(new[] { ';' }, StringSplitOptions.RemoveEmptyEntries))
                values[p.Substring(0, p.IndexOf('='))] = p.Substring(p.IndexOf('=') + 1);
        }

        public string GetAttribute(string name)
        {
            string v;
            return values.TryGetValue(name, out v) ? v : null;
        }
    }

    /// <summary>Keeps every line a plug-in logs as "Level message".</summary>
    internal class RecordingLogger : ILogger
    {
        public readonly ConcurrentQueue<string> Lines = new ConcurrentQueue<string>();

        void Add(LoggerLevel l, string m, Exception ex = null) { Lines.Enqueue(l + " " + m + (ex == null ? "" : " !" + ex.GetType().Name)); }
        public bool Has(string text) { return Lines.Any(l => l.Contains(text)); }
        public void Initialize(LoggerContext ctx) { }
        public void Write(LoggerLevel l, string m) { Add(l, m); }
        public void Write(LoggerLevel l, string m, int id) { Add(l, m); }
        public void Write(LoggerLevel l, string m, int id, int c) { Add(l, m); }
        public void Write(LoggerLevel l, string m, int id, int c, byte[] d) { Add(l, m); }
        public void Write(LoggerLevel l, string m, Exception ex) { Add(l, m, ex); }
        public void Write(LoggerLevel l, string m, int id, Exception ex) { Add(l, m, ex); }
        public void Write(LoggerLevel l, string m, int id, int c, Exception ex) { Add(l, m, ex); }
    }
}
