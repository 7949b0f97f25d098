/*
 * Describes a group of receivers within a service: its name, how its receivers are synchronized,
 * whether event priority is ignored, and the names of the generators it subscribes to.
 */
using System.Collections.Generic;

namespace DorsaNia.API
{
    public class GroupContext
    {
        public GroupContext(ServiceContext sc, string n, ReceiverSynchronization sr, bool ip, List<string> gs)
        {
            serviceContext = sc;
            name = n;
            receiverSynchronization = sr;
            ignorePriority = ip;
            // Copies the given names into the synchronized list created by the field initializer,
            // which runs before this body. Later changes to the caller's list are not seen here.
            foreach (string gname in gs)
            {
                generatorSubscriber.Add(gname);
            }
        }

        private string name;
        public string Name
        {
            get { return name; }
        }

        private ServiceContext serviceContext;
        public ServiceContext ServiceContext
        {
            get { return serviceContext; }
        }

        /// <summary>
        /// Each call wraps the live internal list in a new read-only view rather than copying it.
        /// </summary>
        public System.Collections.ObjectModel.ReadOnlyCollection<string> GeneratorSubscriber
        {
            get 
            {
                return new System.Collections.ObjectModel.ReadOnlyCollection<string>(generatorSubscriber);
            }
        }

        private bool ignorePriority;
        public bool IgnorePriority
        {
            get { return ignorePriority; }
        }

        private ReceiverSynchronization receiverSynchronization;
        public ReceiverSynchronization ReceiverSynchronization
        {
            get { return receiverSynchronization; }
        }

        private SynchronizedCollection<string> generatorSubscriber = new SynchronizedCollection<string>();
    }
}
