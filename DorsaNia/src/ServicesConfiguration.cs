using System.Configuration;

namespace DorsaNia
{
    /// <summary>
    /// Configuration file part for the services tag: one service element per service
    /// </summary>
    class ServicesConfiguration : ConfigurationElementCollection
    {
        public override ConfigurationElementCollectionType CollectionType
        {
            get { return ConfigurationElementCollectionType.BasicMap; }
        }

        /// <summary>
        /// Services are keyed by name, so duplicate names are rejected by the configuration system.
        /// </summary>
        protected override object GetElementKey(ConfigurationElement element)
        {
            ServiceConfiguration serviceElement = (ServiceConfiguration)element;
            return serviceElement.ServiceName;
        }

        protected override ConfigurationElement CreateNewElement()
        {
            return new ServiceConfiguration();
        }

        protected override string ElementName
        {
            get { return "service"; }
        }

        /// <summary>
        /// Names are compared case-insensitively. An unknown name returns null rather than throwing.
        /// </summary>
        public ServiceConfiguration GetElement(string name)
        {
            foreach (ServiceConfiguration service in this)
            {
                if (string.Compare(service.ServiceName, name, true) == 0)
                {
                    return service;
                }
            }
            return null;
        }
    }
}
