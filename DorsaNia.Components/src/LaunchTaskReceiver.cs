/*
 * Starts an external program for each received event. Initialize reads a required task format plus
 * optional command-line format and argument settings. Run expands them with FormatArguments
 * against the event and its context, starts the process, and logs rather than rethrows any
 * failure.
 */
using System;
using System.Diagnostics;
using DorsaNia.API;

namespace DorsaNia.Components
{
    class LaunchTaskReceiver : BaseReceiver
    {
        string taskFormat;
        string taskArguments;
        string commandLineFormat;
        string commandLineArguments;

        public override void Initialize(ReceiverContext ctx)
        {
            base.Initialize(ctx);

            taskFormat = context.Initialization.GetAttribute("taskFormat");
            // taskFormat is required. The other three settings may be absent, and a missing
            // commandLineFormat means the task is started without arguments.
            if (String.IsNullOrEmpty(taskFormat) == true)
                throw new ArgumentNullException("taskFormat", "Parameter 'taskFormat' is empty for " + context.Name + " receiver");

            taskArguments = context.Initialization.GetAttribute("taskArguments");
            commandLineFormat = context.Initialization.GetAttribute("commandLineFormat");
            commandLineArguments = context.Initialization.GetAttribute("commandLineArguments");


            context.Logger.Write(LoggerLevel.Information, "LaunchTaskReceiver " + context.Name + " initialized");
        }

        public override void Run(GeneratorEvent generatorEvent, EventContext eventContext)
        {
            // Both start as empty strings so the catch block can report whatever was built before
            // the failure; if formatting the task itself fails, task is still empty in the
            // message.
            string task = "";
            string commandLine = "";
            try
            {
                task = FormatArguments.Format(taskFormat, taskArguments, generatorEvent, eventContext, context);
                context.Logger.Write(LoggerLevel.Information, "LaunchTaskReceiver " + context.Name + " launch task " + task + "");
                if (String.IsNullOrEmpty(commandLineFormat) == false)
                    commandLine = FormatArguments.Format(commandLineFormat, commandLineArguments, generatorEvent, eventContext, context);
                // An empty formatted command line falls back to the single-argument Process.Start,
                // the same as having no commandLineFormat at all.
                // The task runs on; only this process's handle to it is released.
                if (String.IsNullOrEmpty(commandLine))
                    using (Process.Start(task)) { }
                else
                    using (Process.Start(task, commandLine)) { }

            }
            catch (Exception ex)
            {
                // The arguments appear in the error message only when a non-empty command line had
                // already been built.
                if (String.IsNullOrEmpty(commandLine) == true)
                    context.Logger.Write(LoggerLevel.Error, "Error when launching task " + task, ex);
                else
                    context.Logger.Write(LoggerLevel.Error, "Error when launching task " + task + " with arguments '" + commandLine + "'", ex);
            }
        }
    }
}
