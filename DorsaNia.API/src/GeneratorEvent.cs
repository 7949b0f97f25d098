/*
 * Carries the identity of one generated event: the service and generator that produced it, its
 * priority, its local creation time and a fresh Guid. All of these are fixed at construction and
 * read-only afterwards. Subclasses built through GeneratorContext keep these three leading
 * constructor parameters and may add more after them.
 */
using System;

namespace DorsaNia.API
{
    public class GeneratorEvent : EventArgs
    {
        public GeneratorEvent(string sn, string gn, EventPriority defaultPriority)
        {
            serviceName = sn;
            generatorName = gn;
            priority = defaultPriority;
            generated = DateTime.Now;
            id = Guid.NewGuid();
        }

        private string generatorName;
        public string GeneratorName
        {
            get { return generatorName; }
        }

        private string serviceName;
        public string ServiceName
        {
            get { return serviceName; }
        }

        private EventPriority priority;
        public EventPriority Priority
        {
            get { return priority; }
        }

        private DateTime generated;
        public DateTime Generated
        {
            get { return generated; }
        }

        private Guid id;
        public Guid Id
        {
            get { return id; }
        }

        public override string ToString()
        {
            return String.Format("{0} {1} : {2} [Service:{3}]", id, Generated.ToString(), GeneratorName, ServiceName);
        }
    }
}
