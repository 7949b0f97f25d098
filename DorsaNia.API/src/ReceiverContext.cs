/*
 * Bundles what a receiver is given at initialization: its service and group contexts, name, order,
 * threading mode, configuration source and logger. All values are stored unchanged and exposed
 * read-only. The constructor takes the group context second and the name third, so positional
 * calls must follow that order.
 */
namespace DorsaNia.API
{
    public class ReceiverContext
    {
        public ReceiverContext(ServiceContext sc, GroupContext grpContext, string n, int or, ReceiverThreading th, IInitialization i, ILogger l)
        {
            serviceContext = sc;
            name = n;
            order = or;
            threading = th;
            initialization = i;
            logger = l;
            groupContext = grpContext;
        }

        private ILogger logger;

        public ILogger Logger
        {
            get { return logger; }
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

        private ReceiverThreading threading;

        public ReceiverThreading Threading
        {
            get { return threading; }
        }

        private ServiceContext serviceContext;
        public ServiceContext ServiceContext
        {
            get { return serviceContext; }
        }

        private GroupContext groupContext;

        public GroupContext GroupContext
        {
            get { return groupContext; }
        }

        /// <summary>
        /// Stored as given, with no range check.
        /// </summary>
        private int order;

        public int Order
        {
            get { return order; }
        }
    }
}
