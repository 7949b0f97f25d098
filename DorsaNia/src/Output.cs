/*
 * Reports messages both to the Windows Application event log and to the console. Initialize
 * attaches to the parent process's console, so output appears in the command prompt that started
 * the program.
 */
using System;
using System.Runtime.InteropServices;
using System.Diagnostics;

namespace DorsaNia
{
    class Output
    {
        [DllImport("kernel32.dll", SetLastError = true)]
        static extern bool AttachConsole(uint processID);

        public static void Initialize()
        {
            // uint.MaxValue is ATTACH_PARENT_PROCESS; the blank line is written only when
            // attaching succeeds.
            if(AttachConsole(uint.MaxValue)) { Console.WriteLine(); }
        }

        public static void ShowMessage(string msg)
        {
            EventLog.WriteEntry("Application",msg,EventLogEntryType.Information);
            Console.WriteLine(msg);
        }

        public static void ShowError(string msg)
        {
            EventLog.WriteEntry("Application", msg, EventLogEntryType.Error);            
            Console.WriteLine(msg);
        }
    }
}
