/*
 * Watches a directory for new files and turns each one into events through a pluggable splitter.
 * Initialize builds the splitter from the type setting, gives it the same context, and then sets
 * up a FileSystemWatcher on the path. Run enables the watcher, blocks until a stop is requested,
 * then disables and disposes it. Each Created notification loads the file into the splitter and
 * raises one event per item the splitter enumerates.
 */
using System;
using System.IO;
using System.Threading;

using DorsaNia.API;

namespace DorsaNia.Components {
    public class FileToEventGenerator : BaseGenerator {

        private FileSystemWatcher fsw;
        private string splitterType;
        private IFileToEventSplitter splitter;


        public override void Initialize(GeneratorContext ctx) {
            string value;
            string path;
            string fileFilter;
            bool b;
            int i;

            base.Initialize(ctx);

            // type must name a type that Type.GetType can resolve, matched without regard to case,
            // with a public parameterless constructor, and implementing IFileToEventSplitter. Any
            // failure is rethrown as ArgumentOutOfRangeException with the cause attached.
            this.splitterType = this.context.Initialization.GetAttribute("type");
            if (this.splitterType == null) throw new ArgumentNullException("type", "setting 'type' is mandatory for FileToEventGenerator " + this.context.Name);
            try {
                Type t = Type.GetType(this.splitterType, true, true);
                this.splitter = (IFileToEventSplitter)Activator.CreateInstance(t);
            }
            catch (Exception ex) {
                throw new ArgumentOutOfRangeException("setting 'type' value '" + this.splitterType + "' is incorrect for FileToEventGenerator " + this.context.Name, ex);
            }
            this.splitter.Initialize(this.context);

            path = this.context.Initialization.GetAttribute("path");
            if (string.IsNullOrEmpty(path)) throw new ArgumentNullException("path", "setting 'path' is mandatory for FileToEventGenerator " + this.context.Name);

            fileFilter = this.context.Initialization.GetAttribute("fileFilter");
            // Without fileFilter, the watcher reports files of any name.
            if (string.IsNullOrEmpty(fileFilter)) this.fsw = new FileSystemWatcher(path);
            else this.fsw = new FileSystemWatcher(path, fileFilter);

            // includeSubdirectories and internalBufferSize are applied only when they parse;
            // otherwise the watcher keeps its own defaults.
            value = this.context.Initialization.GetAttribute("includeSubdirectories");
            if (Boolean.TryParse(value, out b)) this.fsw.IncludeSubdirectories = b;

            value = this.context.Initialization.GetAttribute("internalBufferSize");
            if (Int32.TryParse(value, out i)) this.fsw.InternalBufferSize = i;

            // Only file creation is handled; changed, renamed and deleted files raise no events
            // here.
            this.fsw.Created += new FileSystemEventHandler(fsw_Created);
            this.fsw.Error += new ErrorEventHandler(fsw_Error);
        }

        public override void Run() {
            this.context.Logger.Write(LoggerLevel.Information, "FileToEventGenerator " + this.context.Name + " started");

            // Notifications start only here, after Initialize has wired the handlers.
            this.fsw.EnableRaisingEvents = true;
            
            
            try {
                // Waits with no timeout, until a stop is requested.
                this.WaitStop(Timeout.Infinite);
            }
            catch (Exception e) {
                this.context.Logger.Write(LoggerLevel.Error, "FileToEventGenerator " + this.context.Name + " error while waiting", e);
            }

            // Stops notifications first, then releases the watcher.
            this.fsw.EnableRaisingEvents = false;

            this.fsw.Dispose();

            this.context.Logger.Write(LoggerLevel.Information, "FileToEventGenerator " + this.context.Name + " stopped");
        }

        /// <summary>
        /// Watcher errors, such as an internal buffer overflow, are only logged, and the watcher
        /// keeps running.
        /// </summary>
        protected void fsw_Error(object sender, ErrorEventArgs e) {
            this.context.Logger.Write(LoggerLevel.Error, "FileToEventGenerator " + this.context.Name + " on service " + this.context.ServiceName + " generate an error", e.GetException());
        }
      
        protected void fsw_Created(object sender, FileSystemEventArgs e) {
            // The watcher may raise Created on several threads at once, and the splitter keeps the
            // file it splits in its fields: one file is split at a time.
            lock (this.splitter)
            try {
                this.context.Logger.Write(LoggerLevel.Information, "FileToEventGenerator " + this.context.Name + " new file detected " + e.FullPath);
                // Splitters that read files themselves get only the path; others get the whole
                // text, read with File.ReadAllText.
                if (this.splitter.CanReadFile) this.splitter.SetFile(e.FullPath);
                else this.splitter.SetFile(e.FullPath, File.ReadAllText(e.FullPath));

                GeneratorEvent evt;
                int count = 0;
                foreach (object[] args in this.splitter) {
                    // A null item still produces an event, built without arguments.
                    if (args == null) evt = this.context.GetNewGeneratorEvent(this.splitter.EventType);
                    else evt = this.context.GetNewGeneratorEvent(this.splitter.EventType, args);
                    this.OnNewEvent(evt);
                    count++;
                }

                this.context.Logger.Write(LoggerLevel.Information, "FileToEventGenerator " + this.context.Name + " has launch " + count.ToString() + " events");
            } catch (Exception ex) {
                // Any failure while reading or splitting is logged and ends this file's events.
                // Events already raised for the file stay raised.
                this.context.Logger.Write(LoggerLevel.Error, "FileToEventGenerator " + this.context.Name + " error with file " + e.FullPath, ex);
            }
        }

    }
}
