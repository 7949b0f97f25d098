using System.Linq;

namespace DorsaNia
{
    /// <summary>
    /// Initialization string aggregator
    /// </summary>
    internal class GenericInitialisation : DorsaNia.API.IInitialization
    {
        /// <summary>
        /// Every attribute read goes through forlock, so concurrent callers never reach the
        /// settings object at the same time.
        /// </summary>
        SettingsConfiguration settings;
        private object forlock = new object();

        /// <summary>
        /// Class initialization
        /// </summary>
        /// <param name="section">settings configuration</param>
        public GenericInitialisation(SettingsConfiguration section)
            : base()
        {
            settings=section;
        }

        /// <summary>
        /// Get an attribute from the settings
        /// </summary>
        /// <param name="name">attribut name</param>
        /// <returns></returns>
        public string GetAttribute(string name)
        {
            string ret =null;
            lock(forlock)
            {
                ret=settings.GetElement(name);
            }
            return ret;
        }

    }

}
