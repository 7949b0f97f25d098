using System.Configuration;
using DorsaNia.API;

namespace DorsaNia
{
    /// <summary>
    /// Configuration of a group: the group is itself the collection of its receivers (add elements)
    /// </summary>
    class GroupConfiguration : ReceiversConfiguration
    {
        /// <summary>
        /// Name of the group
        /// </summary>
        [ConfigurationProperty("name", IsRequired = true, IsKey = true)]
        public string GroupName
        {
            get { return (string)this["name"]; }
            set { this["name"] = value; }
        }

        /// <summary>
        /// Names of the generators the group listens to, separated by commas
        /// </summary>
        [ConfigurationProperty("subscribe", IsRequired = false)]
        public string Subscribe
        {
            get { return (string)this["subscribe"]; }
            set { this["subscribe"] = value; }
        }

        /// <summary>
        /// How the receivers of the group share the events; a value outside the enumeration is
        /// refused when the section loads.
        /// </summary>
        [ConfigurationProperty("synchronizeReceiver", IsRequired = false, DefaultValue = ReceiverSynchronization.Independant)]
        public ReceiverSynchronization SynchronizeReceiver
        {
            get { return (ReceiverSynchronization)this["synchronizeReceiver"]; }
            set { this["synchronizeReceiver"] = value; }
        }

        /// <summary>
        /// If the events run in their arrival order only
        /// </summary>
        [ConfigurationProperty("ignorePriority", IsRequired = false, DefaultValue = false)]
        public bool IgnorePriority
        {
            get { return (bool)this["ignorePriority"]; }
            set { this["ignorePriority"] = value; }
        }
    }
}
