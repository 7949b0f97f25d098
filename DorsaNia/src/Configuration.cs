/*
 * Maps the "DorsaNia" section of the executable's config file onto typed properties: a services
 * collection plus an event log name and a source name. GetServiceConfiguration chains the section
 * read and the services lookup, and returns null at the first level that is missing.
 */
using System.Configuration;
using DorsaNia.API;
using System.Xml.Serialization;

namespace DorsaNia
{
    class Configuration : ConfigurationSection
    {
      
        /// <summary>
        /// Reads the section named "DorsaNia" from the executable's own config file. Returns
        /// null when that section is absent.
        /// </summary>
        public static Configuration GetConfig()
        {
            return (Configuration)ConfigurationManager
              .OpenExeConfiguration(ConfigurationUserLevel.None)
              .GetSection("DorsaNia");
        }

        public static ServiceConfiguration GetServiceConfiguration(string serviceName)
        {
            Configuration config = GetConfig();
            // A missing section or a missing services element yields null instead of an exception,
            // so callers must test the result.
            if (config == null) { return null; }
            var services = config.Services;
            if (services == null) { return null; }
            return services.GetElement(serviceName);
        }

        [ConfigurationProperty("services")]
        public ServicesConfiguration Services
        {
            // Each value goes through the base indexer under the attribute name given in the
            // ConfigurationProperty above, so the two strings must match.
            get { return (ServicesConfiguration)this["services"]; }
            set { this["services"] = value; }
        }

        [ConfigurationProperty("eventLogName")]
        public string EventLogName
        {
            get { return (string)this["eventLogName"]; }
            set { this["eventLogName"] = value; }
        }

        [ConfigurationProperty("sourceName")]
        public string SourceName
        {
            get { return (string)this["sourceName"]; }
            set { this["sourceName"] = value; }
        }        
    }
}
