/*
 * Reads the logger elements under the loggers tag, creating one LoggerConfiguration for each and
 * keying it by its LoggerName.
 */
using System.Configuration;

namespace DorsaNia
{
    /// <summary>
    /// Configuration file part for the loggers tag: one logger element per logger
    /// </summary>
    class LoggersConfiguration : ConfigurationElementCollection
    {
        /// <summary>
        /// BasicMap lets elements be written as plain logger tags, with no add, remove or clear
        /// directives.
        /// </summary>
        public override ConfigurationElementCollectionType CollectionType
        {
            get { return ConfigurationElementCollectionType.BasicMap; }
        }

        protected override object GetElementKey(ConfigurationElement element)
        {
            LoggerConfiguration loggerElement = (LoggerConfiguration)element;
            return loggerElement.LoggerName;
        }

        protected override ConfigurationElement CreateNewElement()
        {
            return new LoggerConfiguration();
        }

        protected override string ElementName
        {
            get { return "logger"; }
        }
    }
}
