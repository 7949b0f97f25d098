using System;
using System.Collections.Generic;
using System.Diagnostics;
using DorsaNia.API;

namespace DorsaNia 
{
	/// <summary>
	/// Priority queue with safe-threading by locking and an optional embedded performance counter.
	/// </summary>
	class PriorityLockedQueue<E> : Dictionary<EventPriority, LockedQueue<E>>, IDisposable 
	{
		private PerformanceCounter counter;
        private bool disposed;
		
		~PriorityLockedQueue()
		{
			Dispose(false);
		}

		public PriorityLockedQueue(String performanceCategory, String counterName, String instanceName)
		{
			if ((performanceCategory != null) && (counterName != null))
			{
				// Opened writable (readOnly false) so RawValue can be set; with a null category or
				// counter name no counter exists, and RefreshCounter and Dispose skip it.
				this.counter = new PerformanceCounter(performanceCategory, counterName, instanceName, false);
				this.counter.RawValue = 0;
			}
		}

		/// <summary>
		/// Must be called by the class controlling the locked queue object.
		/// </summary>
		public void RefreshCounter() 
		{
			if (this.counter != null) 
			{
				// The counter holds a snapshot and is not updated by enqueues or dequeues, so call
				// this after each change.
				counter.RawValue = this.EventsCount;
			}
		}

		/// <summary>
		/// Returns total number of events pending into the queue
		/// </summary>
		public int EventsCount
		{
			get
			{
				int returnValue = 0;
				foreach(KeyValuePair<EventPriority, LockedQueue<E>> q in this)
				{
					returnValue += q.Value.Count;
				}
				return returnValue;
			}
		}

		protected virtual void Dispose(bool disposing)
		{
			if (!this.disposed)
			{
                // The finalizer path skips the counter, because it may already have been
                // finalized.
                if(disposing && this.counter != null)
                {
                    this.counter.RawValue = 0;
                    this.counter.Close();
                    // Mono does not implement RemoveInstance: the instance stays until the process ends.
                    try { this.counter.RemoveInstance(); }
                    catch (NotImplementedException) { }
                    this.counter.Dispose();
                }
			}
			this.disposed = true;
		}

        public void Dispose()
        {
            this.Dispose(true);
            GC.SuppressFinalize(this);
        }
    }

}
