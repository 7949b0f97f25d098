/*
 * Holds the per-event state that receivers share: a string-keyed bag of objects, a
 * ConditionalReturn that starts as CallNextReceiver, and the group the event belongs to. All
 * dictionary access and the ReceiverReturn setter take the same private lock object.
 */
using System.Collections.Generic;

namespace DorsaNia.API
{
    public class EventContext
    {
        public EventContext(GroupContext groupContext)
        {
            condionalReturn = ConditionalReturn.CallNextReceiver;
            data = new Dictionary<string,object>();
            this.groupContext = groupContext;
        }

        public ConditionalReturn ReceiverReturn
        {
            get 
            {
                return condionalReturn;
            }

            set 
            {
                lock (forlock)
                {
                    condionalReturn = value;
                }
            }
        }

        public GroupContext GroupContext
        {
            get { return groupContext; }
        }

        /// <summary>
        /// Returns null both for a missing key and for a key stored with null; ContainsData tells
        /// the two apart.
        /// </summary>
        public object GetData(string key)
        {
            lock (forlock)
            {
                if (data.ContainsKey(key))
                {
                    return data[key];
                }
            }

            return null;
        }

        public bool ContainsData(string key)
        {
            lock (forlock)
            {
                return data.ContainsKey(key);
            }
        }

        /// <summary>
        /// Adds or overwrites, so a second SetData with the same key replaces the first value.
        /// </summary>
        public void SetData(string key, object value)
        {
            lock (forlock)
            {
                data[key] = value;
            }
        }

        protected ConditionalReturn condionalReturn;
        protected Dictionary<string, object> data;
        protected object forlock = new object();

        protected GroupContext groupContext;
    }
}
