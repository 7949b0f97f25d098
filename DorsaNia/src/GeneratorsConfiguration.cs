/*
 * Reads a list of generator elements, keyed by each generator's name. The enclosing element also
 * carries two optional boolean flags, and both default to false when they are omitted.
 */
using System.Configuration;
using DorsaNia.API;

namespace DorsaNia
{
    class GeneratorsConfiguration : ConfigurationElementCollection
    {
        [ConfigurationProperty("synchronizeGenerator", IsRequired = false, DefaultValue = false)]
        public bool SynchronizeGenerator
        {
            get { return (bool)this["synchronizeGenerator"]; }
            set { this["synchronizeGenerator"] = value; }
        }

        [ConfigurationProperty("ignorePriority", IsRequired = false, DefaultValue = false)]
        public bool IgnorePriority
        {
            get { return (bool)this["ignorePriority"]; }
            set { this["ignorePriority"] = value; }
        }

        public override ConfigurationElementCollectionType CollectionType
        {
            // BasicMap means the entries are written directly as generator elements, with no add,
            // remove or clear tags.
            get { return ConfigurationElementCollectionType.BasicMap; }
        }

        protected override object GetElementKey(ConfigurationElement element)
        {
            GeneratorConfiguration generatorElement = (GeneratorConfiguration)element;
            // The name is the collection key, so it is what identifies each generator entry.
            return generatorElement.GeneratorName;
        }

        protected override ConfigurationElement CreateNewElement()
        {
            return new GeneratorConfiguration();
        }

        protected override string ElementName
        {
            get { return "generator"; }
        }
    }
}
