using System.Configuration;

namespace DorsaNia
{
    /// <summary>
    /// Configuration of a service: its stop and dispatch options, its loggers, generators and groups
    /// </summary>
    class ServiceConfiguration : ConfigurationSection
    {
        /// <summary>
        /// Name of the service, as given on the command line
        /// </summary>
        [ConfigurationProperty("name", IsRequired = true, IsKey = true)]
        public string ServiceName
        {
            get { return (string)this["name"]; }
            set { this["name"] = value; }
        }

        /// <summary>
        /// Time allowed to stop; ServiceContext raises it to its floor
        /// </summary>
        [ConfigurationProperty("timeoutOnStop", IsRequired = false, DefaultValue = 0)]
        public int TimeoutOnStop
        {
            get { return (int)this["timeoutOnStop"]; }
            set { this["timeoutOnStop"] = value; }
        }

        /// <summary>
        /// If the queued events are run by the receivers before the service stops
        /// </summary>
        [ConfigurationProperty("emptyQueueOnStop", IsRequired = false, DefaultValue = false)]
        public bool EmptyQueueOnStop
        {
            get { return (bool)this["emptyQueueOnStop"]; }
            set { this["emptyQueueOnStop"] = value; }
        }

        /// <summary>
        /// Pause between two dispatch passes in milliseconds; ServiceContext raises it to its floor
        /// </summary>
        [ConfigurationProperty("dispatcherFrequency", IsRequired = false, DefaultValue = 0)]
        public int DispatcherFrequency
        {
            get { return (int)this["dispatcherFrequency"]; }
            set { this["dispatcherFrequency"] = value; }
        }

        /// <summary>
        /// Loggers of the service
        /// </summary>
        [ConfigurationProperty("loggers", IsRequired = false)]
        public LoggersConfiguration Loggers
        {
            get { return (LoggersConfiguration)this["loggers"]; }
            set { this["loggers"] = value; }
        }

        /// <summary>
        /// Generators of the service
        /// </summary>
        [ConfigurationProperty("generators", IsRequired = false)]
        public GeneratorsConfiguration Generators
        {
            get { return (GeneratorsConfiguration)this["generators"]; }
            set { this["generators"] = value; }
        }

        /// <summary>
        /// Groups of receivers of the service
        /// </summary>
        [ConfigurationProperty("groups", IsRequired = false)]
        public GroupsConfiguration Groups
        {
            get { return (GroupsConfiguration)this["groups"]; }
            set { this["groups"] = value; }
        }
    }
}
