/*
 * Event holding one file system change, with the name and path after the change and before it. Its
 * second form holds the exception a watcher reported instead. ToString prints the error form
 * whenever an exception is present.
 */
using System;
using System.IO;

using DorsaNia.API;

namespace DorsaNia.Components {
    public class FileWatcherEvent : GeneratorEvent {

        private WatcherChangeTypes changeType;
        private string fullPath;
        private string name;
        private string oldFullPath;
        private string oldName;
        private Exception exception;

        /// <summary>
        /// Takes the change as given, with the former name and path, the current name and path, and
        /// the change type; the exception stays null.
        /// </summary>
        public FileWatcherEvent(string sn, string gn, EventPriority dp, string oldname, string oldfullpath, string name, string fullpath, WatcherChangeTypes changetype)
            : base(sn, gn, dp) {
            this.changeType = changetype;
            this.fullPath = fullpath;
            this.name = name;
            this.oldFullPath = oldfullpath;
            this.oldName = oldname;
            this.exception = null;
        }

        /// <summary>
        /// Error form: all names and paths are null, and the change type is the zero value of
        /// WatcherChangeTypes, which is none of its named flags.
        /// </summary>
        public FileWatcherEvent(string sn, string gn, EventPriority dp, Exception ex)
            : base(sn, gn, dp) {
            this.changeType = new WatcherChangeTypes();
            this.fullPath = null;
            this.name = null;
            this.oldFullPath = null;
            this.oldName = null;
            this.exception = ex;
        }

        public string OldName {
            get {
                return this.oldName;
            }
        }

        public string OldFullPath {
            get {
                return this.oldFullPath;
            }
        }

        public string Name {
            get {
                return this.name;
            }
        }

        public string FullPath {
            get {
                return this.fullPath;
            }
        }

        public WatcherChangeTypes ChangeType {
            get {
                return this.changeType;
            }
        }
      

        public Exception Exception {
            get {
                return this.exception;
            }
        }

        /// <summary>
        /// The exception decides the format, so an error event prints the exception instead of
        /// change data.
        /// </summary>
        public override string ToString() {
            if (this.exception != null) {
                return string.Format("{0} {1} : {2} [Service:{3}] [Error:{4}]",
                    this.Id, this.Generated.ToString(), this.GeneratorName, this.ServiceName, this.exception);
            }
            return string.Format("{0} {1} : {2} [Service:{3}] [ChangeType:{4}] [Name:{5}] [FullPath:{6}] [OldName:{7}] [OldFullPath:{8}]",
                this.Id, this.Generated.ToString(), this.GeneratorName, this.ServiceName, this.ChangeType.ToString(), this.Name, this.FullPath, this.OldName, this.OldFullPath);
        }

    }
}
