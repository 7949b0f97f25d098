/*
 * Bundles what a logger receives at initialization: the owning service context, the logger's name
 * and its configuration source, from which BaseLogger reads the filterLevel attribute. All three
 * are fixed at construction.
 */
namespace DorsaNia.API
{
    public class LoggerContext
    {
        public LoggerContext(ServiceContext sc, string n, IInitialization i)
        {
            serviceContext = sc;
            name = n;
            initialization = i;
        }

        private IInitialization initialization;

        public IInitialization Initialization
        {
            get { return initialization; }
        }

        private string name;

        public string Name
        {
            get { return name; }
        }

        private ServiceContext serviceContext;
        public ServiceContext ServiceContext
        {
            get { return serviceContext; }
        }
    }
}
