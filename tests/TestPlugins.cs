using System;
using System.IO;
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
}
