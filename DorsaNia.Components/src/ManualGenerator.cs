/*
 * Raises an event each time a named, machine-wide wait handle is signaled. Initialize creates an
 * auto-reset event named "Global\" plus the identifier setting and lets any account modify it. The
 * static SetManualEvent opens that same name and sets it, from this process or another. Run waits
 * on the stop flag and the named event together, and on each manual signal passes a new
 * ManualEvent to OnNewEvent until MustStop is set.
 */
using System;
using System.Threading;
using System.Security.AccessControl;
using System.Security.Principal;

using DorsaNia.API;

namespace DorsaNia.Components
{
    public class ManualGenerator : BaseGenerator
    {

        /// <summary>
        /// Name suffix of the wait handle; it is required and must be unique on the machine.
        /// </summary>
        private string identifier;
        private string data;
        private EventWaitHandle manualEvent;

        public static void SetManualEvent(string identifier)
        {
            EventWaitHandle manualEvent;

            // Throws if no generator has created a handle with this identifier, or if the caller
            // lacks Modify rights on it.
            manualEvent = EventWaitHandle.OpenExisting("Global\\" + identifier, EventWaitHandleRights.Modify);
            manualEvent.Set();
            manualEvent.Close();
        }

        public override void Initialize(DorsaNia.API.GeneratorContext ctx)
        {
			base.Initialize(ctx);

            this.identifier = this.context.Initialization.GetAttribute("identifier");
            if(string.IsNullOrEmpty(this.identifier))
                throw new ArgumentNullException("identifier", "ManualGenerator " + context.Name + " must have an identifier attribut");
            this.data = this.context.Initialization.GetAttribute("data");

            bool createdNew;
            // With AutoReset, each Set releases one wait and so produces one event; several Sets
            // before Run waits again collapse into one.
            manualEvent = new EventWaitHandle(false, EventResetMode.AutoReset, "Global\\" + this.identifier, out createdNew);
            // An existing handle with this name means another generator already owns it, so the
            // duplicate is closed and Initialize fails.
            if (!createdNew)
            {
                manualEvent.Close();
                throw new Exception("ManualGenerator " + context.Name + " already exists with identifier " + this.identifier);
            }
            EventWaitHandleSecurity evtWHSecurity = manualEvent.GetAccessControl();
            // S-1-1-0 is the well-known Everyone SID. The rule grants Modify, the right
            // SetManualEvent asks for, so other accounts can trigger this generator.
            SecurityIdentifier sid = new SecurityIdentifier("S-1-1-0");
            EventWaitHandleAccessRule evtAccessRule = new EventWaitHandleAccessRule(sid, EventWaitHandleRights.Modify, AccessControlType.Allow);
            evtWHSecurity.AddAccessRule(evtAccessRule);
            manualEvent.SetAccessControl(evtWHSecurity);
            this.context.Logger.Write(LoggerLevel.Information, "ManualGenerator " + context.Name + " initialized");
        }

        public override void Run()
        {
            ManualEvent evt;
            WaitHandle[] waitForEvent = new WaitHandle[2];
            this.context.Logger.Write(LoggerLevel.Information, "ManualGenerator " + context.Name + " started");
            Int32 index = -1;
            // WaitAny returns the array index of the signaled handle, so 0 means stop and 1 means
            // a manual trigger.
            waitForEvent[0] = this.stopFlag;
            waitForEvent[1] = this.manualEvent;
            while (!this.MustStop)
            {
                try
                {
                    index = WaitHandle.WaitAny(waitForEvent);
                }
                catch(Exception e)
                {
                    context.Logger.Write(LoggerLevel.Error, "ManualGenerator " + context.Name + " error while waiting", e);
                }
                if (index == 1)
                {
                    this.context.Logger.Write(LoggerLevel.Information, "ManualGenerator " + context.Name + " launch an event");
                    evt = (ManualEvent)context.GetNewGeneratorEvent(typeof(ManualEvent), new Object[] { this.identifier, this.data});
                    OnNewEvent(evt);
                }
            }
            // The handle is closed only after the loop, so SetManualEvent can reach it for the
            // whole run.
            manualEvent.Close();
            this.context.Logger.Write(LoggerLevel.Information, "ManualGenerator " + context.Name + " stopped");
        }

		public override void Stop()
		{
			base.Stop();
            this.context.Logger.Write(LoggerLevel.Information, "ManualGenerator " + context.Name + " stop registered");
		}
	}
}
