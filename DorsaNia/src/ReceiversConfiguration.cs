/*
 * Collects receiver elements keyed by receiver name, using the add, remove and clear map form, so
 * a config file can add entries and can remove or clear inherited ones.
 */
using System.Configuration;

namespace DorsaNia
{
    class ReceiversConfiguration : ConfigurationElementCollection
    {
        public override ConfigurationElementCollectionType CollectionType
        {
            get { return ConfigurationElementCollectionType.AddRemoveClearMap; }
        }

        protected override object GetElementKey(ConfigurationElement element)
        {
            ReceiverConfiguration receiverElement = (ReceiverConfiguration)element;
            return receiverElement.ReceiverName;
        }

        protected override ConfigurationElement CreateNewElement()
        {
            return new ReceiverConfiguration();
        }
    }
}
