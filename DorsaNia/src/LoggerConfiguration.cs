using System.Configuration;

namespace DorsaNia
{
    /// <summary>
    /// Configuration file part for Logger section
    /// </summary>
    internal class LoggerConfiguration : ConfigurationSection
    {

        /// <summary>
        /// Logger Name
        /// </summary>
        [ConfigurationProperty("name", IsRequired = true, IsKey = true)]
        public string LoggerName
        {
            // Name and type are required, so loading the configuration throws when either is
            // missing.
            get { return (string)base["name"]; }
            set { base["name"] = value; }
        }

        /// <summary>
        /// Logger type (class name)
        /// </summary>
        [ConfigurationProperty("type", IsRequired = true)]
        public string LoggerType
        {
            get { return (string)base["type"]; }
            set { base["type"] = value; }
        }

        /// <summary>
        /// Logger Settings 
        /// </summary>
        [ConfigurationProperty("settings", IsRequired = false)]
        public SettingsConfiguration LoggerSettings
        {
            // Settings are optional. Once the section is loaded, the configuration system returns
            // a settings element even when the tag is absent.
            get
            {
                return (SettingsConfiguration)base["settings"];
            }
            set
            {
                base["settings"] = value;
            }
        }
    }

    /// <summary>
    /// Configuration file part for Setting tag
    /// </summary>
    internal class SettingConfiguration : ConfigurationSection
    {

        /// <summary>
        /// Setting key
        /// </summary>
        [ConfigurationProperty("key", IsRequired = true, IsKey = true)]
        public string Key
        {
            get { return (string)base["key"]; }
            set { base["key"] = value; }
        }

        /// <summary>
        /// Setting value
        /// </summary>
        [ConfigurationProperty("value",IsRequired = false)]
        public string Value
        {
            // The value is optional, so it may read back as null or empty.
            get { return (string)base["value"]; }
            set { base["value"] = value; }
        }
    }
}
