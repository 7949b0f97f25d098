using System.Linq;
using DorsaNia.API;

namespace DorsaNia
{
	/// <summary>
	/// Groups information
	/// Consist in one receiversEvents and Receivers managment
	/// </summary>
	internal class GroupReceiver
	{
		#region variables

        #region Public : Properties and Indexorer

        /// <summary>
        /// Group Name
        /// </summary>
        public string Name
        {
            get { return name; }
            set { name = value; }
        }
        internal ReceiverGlobalQueue ReceiverEvents
        {
            get { return receiverEvents; }
            set { receiverEvents = value; }
        }
        public GroupContext GroupContext
        {
            get { return groupContext; }
            set { groupContext = value; }
        }

        #endregion

        #region Private

        string name;
        ReceiverGlobalQueue receiverEvents;
        GroupContext groupContext;

        #endregion

        #endregion

		#region interface
        /// <summary>
        /// Initialize all the receivers
        /// Called from Dispatcher
        /// </summary>
        public void InitializeReceivers()
        {
            // ReceiverEvents must be assigned before any of these calls, or they throw a
            // NullReferenceException.
            receiverEvents.InitializeReceivers();
        }

        /// <summary>
        /// Send new events to the receivers ready
        /// Called from Dispatcher
        /// </summary>
        public void LaunchReceivers()
        {
            receiverEvents.DequeueAndLaunch();
        }

        /// <summary>
        /// Terminate all receivers of the group
        /// Called from Dispatcher
        /// </summary>
        public void TerminateReceivers()
        {
            receiverEvents.TerminateReceivers();
        }

        #endregion
	}



}
