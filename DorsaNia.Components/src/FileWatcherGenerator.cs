/*
 * Turns file system notifications into generator events. Initialize builds a FileSystemWatcher
 * from settings and subscribes handlers only for the change kinds in the event filter. Run
 * switches the watcher on, blocks in WaitStop until the generator is stopped, then switches it off
 * and disposes it. Each handler logs and passes an object array through GetNewGeneratorEvent to
 * OnNewEvent. Run must follow Initialize, and another Run needs another Initialize, because the
 * watcher is disposed at the end.
 */
using System;
using System.Threading;
using System.IO;
using DorsaNia.API;

namespace DorsaNia.Components
{
    public class FileWatcherGenerator : BaseGenerator
    {
        FileSystemWatcher fsw;
        WatcherChangeTypes eventFilter;

        public override void Initialize(GeneratorContext ctx)
        {
            base.Initialize(ctx);

            string text;
            string path = context.Initialization.GetAttribute("path");
            // path is the only mandatory setting; a missing or empty value stops initialization.
            if (String.IsNullOrEmpty(path))
                throw new ArgumentNullException("path", "setting 'path' is mandatory for FileWatcherGenerator " + context.Name);
            string fileFilter = context.Initialization.GetAttribute("fileFilter");
            if (String.IsNullOrEmpty(fileFilter))
                fsw = new FileSystemWatcher(path);
            else
                fsw = new FileSystemWatcher(path, fileFilter);

            text = context.Initialization.GetAttribute("notifyFilter");
            if (String.IsNullOrEmpty(text) == false)
            {
                try
                {
                    // Parsing is case-insensitive and accepts comma-separated flag names, for
                    // example "FileName, LastWrite". Any parse failure is rethrown as
                    // ArgumentOutOfRangeException with the original as inner exception. When the
                    // setting is absent, the watcher keeps its default notify filter.
                    fsw.NotifyFilter = (System.IO.NotifyFilters)Enum.Parse(typeof(NotifyFilters), text, true);
                }
                catch (Exception ex)
                {
                    throw new ArgumentOutOfRangeException("value for setting 'notifyFilter' is incorrect for FileWatcherGenerator " + context.Name, ex);
                }
            }

            // With no eventFilter setting, all four change kinds are watched.
            text = context.Initialization.GetAttribute("eventFilter");
            if (String.IsNullOrEmpty(text) == false)
            {
                try
                {
                    eventFilter = (WatcherChangeTypes)Enum.Parse(typeof(WatcherChangeTypes), text, true);
                }
                catch (Exception ex)
                {
                    throw new ArgumentOutOfRangeException("value for setting 'eventFilter' is incorrect for FileWatcherGenerator " + context.Name, ex);
                }
            }
            else
                eventFilter = WatcherChangeTypes.All;

            text = context.Initialization.GetAttribute("includeSubdirectories");
            bool includeSubdirectories;
            // Missing or unparseable values leave the watcher's own defaults in place rather than
            // failing initialization.
            if (Boolean.TryParse(text, out includeSubdirectories) == true)
                fsw.IncludeSubdirectories = includeSubdirectories;

            text = context.Initialization.GetAttribute("internalBufferSize");
            int internalBufferSize;
            if (Int32.TryParse(text, out internalBufferSize) == true)
                fsw.InternalBufferSize = internalBufferSize;

            // Changed, Created and Deleted share one handler. Only the kinds present in
            // eventFilter get a subscription, so unselected changes never become events.
            if ((eventFilter & WatcherChangeTypes.Changed) != 0)
                fsw.Changed += new FileSystemEventHandler(fsw_DeletedCreatedChanged);
            if ((eventFilter & WatcherChangeTypes.Created) != 0)
                fsw.Created += new FileSystemEventHandler(fsw_DeletedCreatedChanged);
            if ((eventFilter & WatcherChangeTypes.Deleted) != 0)
                fsw.Deleted += new FileSystemEventHandler(fsw_DeletedCreatedChanged);
            if ((eventFilter & WatcherChangeTypes.Renamed) != 0)
                fsw.Renamed += new RenamedEventHandler(fsw_Renamed);

            // The error handler is attached whatever eventFilter says.
            fsw.Error += new ErrorEventHandler(fsw_Error);

            context.Logger.Write(LoggerLevel.Information, "FileWatcherGenerator " + context.Name + " initialized");
        }

        public override void Run()
        {
            context.Logger.Write(LoggerLevel.Information, "FileWatcherGenerator " + context.Name + " started");
            fsw.EnableRaisingEvents = true;
            try
            {
                // Blocks until a stop is signalled. An exception here is only logged, so the
                // watcher is still switched off and disposed below.
                WaitStop(Timeout.Infinite);
            }
            catch (Exception ex)
            {
                context.Logger.Write(LoggerLevel.Error, "FileWatcherGenerator " + context.Name + " error while waiting", ex);
            }
            fsw.EnableRaisingEvents = false;
            fsw.Dispose();

            context.Logger.Write(LoggerLevel.Information, "FileWatcherGenerator " + context.Name + " stopped");
        }

        public override void Stop()
        {
            // Only records the stop request; the watcher is shut down in Run once WaitStop
            // returns.
            base.Stop();
            context.Logger.Write(LoggerLevel.Information, "FileWatcherGenerator " + context.Name + " stop registered");
        }

        protected void fsw_Error(object sender, ErrorEventArgs e)
        {
            context.Logger.Write(LoggerLevel.Error, "FileWatcherGenerator " + context.Name + " on service " + context.ServiceName + " generate an error", e.GetException());
            // Error events carry a one-element array holding the exception, unlike the
            // five-element array of change events, so the array length tells the two apart.
            Object[] data = new object[1];
            data[0] = e.GetException();
            base.OnNewEvent(context.GetNewGeneratorEvent(typeof(FileWatcherEvent), data));
        }

        protected void fsw_Renamed(object sender, RenamedEventArgs e)
        {
            context.Logger.Write(LoggerLevel.Information, "FileWatcherGenerator " + context.Name + " launch an event");
            // Layout shared with change events: old name, old full path, new name, new full path,
            // change type.
            Object[] data = new object[5];
            data[0] = e.OldName;
            data[1] = e.OldFullPath;
            data[2] = e.Name;
            data[3] = e.FullPath;
            data[4] = e.ChangeType;
            base.OnNewEvent(context.GetNewGeneratorEvent(typeof(FileWatcherEvent), data));
        }

        protected void fsw_DeletedCreatedChanged(object sender, FileSystemEventArgs e)
        {
            context.Logger.Write(LoggerLevel.Information, "FileWatcherGenerator " + context.Name + " launch an event");
            Object[] data = new object[5];
            // Slots 0 and 1 hold empty strings because only renames have an old name and path.
            data[0] = String.Empty;
            data[1] = String.Empty;
            data[2] = e.Name;
            data[3] = e.FullPath;
            data[4] = e.ChangeType;
            base.OnNewEvent(context.GetNewGeneratorEvent(typeof(FileWatcherEvent), data));
        }
    }
}
