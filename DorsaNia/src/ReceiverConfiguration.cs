/*
 * Describes one receiver: a required name that keys it, a required type string, a threading mode
 * and an optional collection of key/value settings. SettingsConfiguration stores those settings as
 * setting elements and answers lookups by name, case-insensitively, through GetElement or
 * GetAttribute.
 */
using System.Configuration;
using DorsaNia.API;

namespace DorsaNia
{
    class ReceiverConfiguration : ConfigurationSection
    {
        /// <summary>
        /// The name is the identity that ReceiversConfiguration returns as the key of each
        /// receiver.
        /// </summary>
        [ConfigurationProperty("name", IsRequired = true, IsKey = true)]
        public string ReceiverName
        {
            get { return (string)this["name"]; }
            set { this["name"] = value; }
        }

        [ConfigurationProperty("type", IsRequired = true)]
        public string ReceiverType
        {
            get { return (string)this["type"]; }
            set { this["type"] = value; }
        }

        /// <summary>
        /// When the attribute is omitted, receivers default to ReceiverThreading.MonoThread.
        /// </summary>
        [ConfigurationProperty("threading", IsRequired = false, DefaultValue = ReceiverThreading.MonoThread)]
        public ReceiverThreading ReceiverThreading
        {
            get { return (ReceiverThreading)this["threading"]; }
            set { this["threading"] = value; }
        }

        [ConfigurationProperty("settings", IsRequired = false)]
        public SettingsConfiguration ReceiverSettings
        {
            get { return (SettingsConfiguration)this["settings"]; }
            set { this["settings"] = value; }
        }
    }
    
    class SettingsConfiguration : ConfigurationElementCollection, IInitialization
    {
        public override ConfigurationElementCollectionType CollectionType
        {
            // BasicMap lets settings appear directly as setting elements, with no add tags.
            get { return ConfigurationElementCollectionType.BasicMap; }
        }

        protected override object GetElementKey(ConfigurationElement element)
        {
            SettingConfiguration settingsElement = (SettingConfiguration)element;
            return settingsElement.Key;
        }

        protected override ConfigurationElement CreateNewElement()
        {
            return new SettingConfiguration();
        }

        protected override string ElementName
        {
            get { return "setting"; }
        }

        public string GetElement(string name)
        {
            // A linear scan with a case-insensitive compare: the first matching key wins and null
            // means no match. Example: with a key "Port", a lookup of "port" returns the Port
            // value.
            foreach (SettingConfiguration setting in this)
            {
                if (string.Compare(setting.Key, name, true) == 0)
                {
                    return setting.Value;
                }
            }
            return null;
        }

        /// <summary>
        /// Get value for setting 
        /// </summary>
        /// <param name="name">Name of setting</param>
        /// <returns>Value associated to setting</returns>
        public string GetAttribute(string name)
        {
            // Delegates to GetElement, so it shares its case-insensitive lookup and returns null
            // when the name is absent.
            return GetElement(name);
        }
    }
}
