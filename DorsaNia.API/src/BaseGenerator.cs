using System;
using System.ServiceModel;
using System.Threading;

namespace DorsaNia.API {
    /// <summary>
    /// Base abstract class for generators
    /// </summary>
    public abstract class BaseGenerator : IGenerator, IDisposable {
        /// <summary>Generator's context</summary>
        protected GeneratorContext context;
        /// <summary>Generator's stop flag</summary>
        protected ManualResetEvent stopFlag;
        /// <summary>Flag indicating if object has been disposed</summary>
        protected bool disposed;

        /// <summary>
        /// Execute generator
        /// </summary>
        public abstract void Run();

        /// <summary>
        /// Destructor
        /// </summary>
        ~BaseGenerator() {
            Dispose(false);
        }

        /// <summary>
        /// Dispose allocated resources
        /// </summary>
        /// <param name="disposing">If disposing is <code>true</code>, Dispose has been invoked by user code; otherwise it has been
        /// invoked by finalizer</param>
        protected virtual void Dispose(bool disposing) {
            if (!disposed) {
                // On the finalizer path the wait handle may already have been finalized, so only
                // explicit disposal closes it.
                if (disposing) {
                    // Release all managed resources
                    if (stopFlag != null) {
                        stopFlag.Close();
                    }
                }
            }

            // This is set even when already disposed, so repeated Dispose calls do nothing.
            disposed = true;
        }

        /// <summary>
        /// Initialize the instance
        /// </summary>
        /// <param name="ctx">Initialization context</param>
        public virtual void Initialize(GeneratorContext ctx) {
            // Stop and WaitStop use the stop flag, so this must run before them.
            context = ctx;

            // Set up the stop flag
            stopFlag = new ManualResetEvent(false);
            stopFlag.Reset();
        }

        /// <summary>
        /// Stop processing
        /// </summary>
        public virtual void Stop() {
            // The event is manual-reset, so it stays signalled: every waiter wakes, and every
            // later poll sees the stop until Initialize creates a new one.
            stopFlag.Set();
        }

        /// <summary>
        /// <code>true</code> if the generator must stop, <code>false</code> otherwise
        /// </summary>
        public virtual bool MustStop {
            get {
                try {
                    // A zero timeout polls without blocking. Any exception counts as a stop
                    // request, including calls before Initialize or after the stop flag was
                    // closed.
                    return WaitStop(0);
                } catch {
                    // If control no longer exists, we must stop
                    return true;
                }
            }
        }

        /// <summary>
        /// Wait for end of processing
        /// </summary>
        /// <param name="timeout">Timeout in milliseconds</param>
        /// <returns><code>true</code> if processing ended, <code>false</code> if the timeout expired</returns>
        public virtual bool WaitStop(int timeout) {
            // Returns true once Stop has been called; Timeout.Infinite (-1) waits without limit.
            return stopFlag.WaitOne(timeout);
        }

        /// <summary>
        /// Wait for end of processing
        /// </summary>
        /// <param name="timeout">Timeout</param>
        /// <returns><code>true</code> if processing ended, <code>false</code> if the timeout expired</returns>
        public virtual bool WaitStop(TimeSpan timeout) {
            return stopFlag.WaitOne(timeout);
        }

        /// <summary>
        /// Event which fires when a new event is to be logged
        /// </summary>
        protected virtual void OnNewEvent(GeneratorEvent generatorEvent) {
            if (generatorEvent == null) {
                throw new ArgumentNullException("generatorEvent");
            }

            // Fire the event - using the local variable avoids race conditions
            EventHandler<GeneratorEvent> fire = NewEvent;
            if (null != fire) {
                fire(this, generatorEvent);
            }
        }

        /// <summary>
        /// Define processing event
        /// </summary>
        public event EventHandler<GeneratorEvent> NewEvent;

        #region IDisposable Members

        /// <summary>
        /// Dispose allocated resources
        /// </summary>
        public void Dispose() {
            Dispose(true);

            // Indicate to the system we handled disposal ourselves
            GC.SuppressFinalize(this);
        }

        #endregion

    }
}
