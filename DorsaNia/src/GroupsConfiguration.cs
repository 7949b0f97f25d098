using System.Configuration;

namespace DorsaNia
{
    /// <summary>
    /// Configuration file part for the groups tag: one group element per group of receivers
    /// </summary>
    class GroupsConfiguration : ConfigurationElementCollection
    {
        /// <summary>
        /// Maximum of worker threads of the thread pool; 0 keeps the thread pool's limits
        /// </summary>
        [ConfigurationProperty("maxThreads", IsRequired = false, DefaultValue = 0)]
        public int MaxThreads
        {
            get { return (int)this["maxThreads"]; }
            set { this["maxThreads"] = value; }
        }

        public override ConfigurationElementCollectionType CollectionType
        {
            get { return ConfigurationElementCollectionType.BasicMap; }
        }

        protected override object GetElementKey(ConfigurationElement element)
        {
            GroupConfiguration groupElement = (GroupConfiguration)element;
            return groupElement.GroupName;
        }

        protected override ConfigurationElement CreateNewElement()
        {
            return new GroupConfiguration();
        }

        protected override string ElementName
        {
            get { return "group"; }
        }
    }
}
