/*
 * Holds service-wide settings: the name, stop timeout, whether the queue is emptied on stop,
 * dispatcher frequency, and whether the service runs under a console.
 */
namespace DorsaNia.API
{
    public class ServiceContext
    {
        /// <summary>
        /// The dispatcher frequency floor is in milliseconds, the stop timeout floor in seconds;
        /// smaller configured values are raised silently, so a timeout of 0 becomes 5.
        /// </summary>
        private const int minDispatcherFrequency = 100;
        private const int minTimeoutOnStop = 5;

        /// <summary>
        /// Only the timeout and frequency are adjusted: a frequency of 50 is raised to 100, while
        /// 250 is kept. The name and both flags are stored as passed.
        /// </summary>
        public ServiceContext(string n, int tos, bool eqos, int df, bool uc)
        {
            name = n;
            timeoutOnStop = tos;
            emptyQueueOnStop = eqos;

            if (timeoutOnStop < minTimeoutOnStop)
            {
                timeoutOnStop = minTimeoutOnStop;
            }

            dispatcherFrequency = df;

            if (dispatcherFrequency < minDispatcherFrequency)
            {
                dispatcherFrequency = minDispatcherFrequency;
            }

            underConsole = uc;
        }

        private string name;
        public string Name
        {
            get { return name; }
        }

        private int timeoutOnStop;
        public int TimeoutOnStop
        {
            get { return timeoutOnStop; }
        }

        private bool emptyQueueOnStop;
        public bool EmptyQueueOnStop
        {
            get { return emptyQueueOnStop; }
        }

        private int dispatcherFrequency;
        public int DispatcherFrequency
        {
            get { return dispatcherFrequency; }
        }

        private bool underConsole;
        public bool UnderConsole
        {
            get { return underConsole; }
        }
    }
}
