/*
 * Holds the settings that Installer.CreateInstaller copies into a ServiceProcessInstaller
 * (account, user name, password) and a ServiceInstaller (name, display name, description, start
 * type, dependencies); Uninstall builds one from the service name alone, keeping the constructor's
 * defaults.
 */
using System.ServiceProcess;

namespace DorsaNia
{
    /// <summary>
    /// Options of the service installation, filled from the command line
    /// </summary>
    internal class InstallOptions
    {
        /// <summary>
        /// Options with their defaults: LocalSystem account, manual start, display name equal to the service name
        /// </summary>
        /// <param name="serviceName">name of the service</param>
        public InstallOptions(string serviceName)
        {
            this.serviceName = serviceName;
            serviceAccount = ServiceAccount.LocalSystem;
            startMode = ServiceStartMode.Manual;
            displayName = serviceName;
            comment = "";
            // An empty array rather than null, so ServicesDependedOn gets a list of no services
            // when none is given.
            dependencies = new string[0];
        }

        /// <summary>
        /// Read-only: it names both the installer and the command line the service control manager
        /// runs, so it is fixed at construction.
        /// </summary>
        private string serviceName;
        public string ServiceName
        {
            get { return serviceName; }
        }

        private ServiceAccount serviceAccount;
        public ServiceAccount ServiceAccount
        {
            get { return serviceAccount; }
            set { serviceAccount = value; }
        }

        /// <summary>
        /// UserName and Password stay null unless set, and pass unchanged to the process installer.
        /// </summary>
        private string userName;
        public string UserName
        {
            get { return userName; }
            set { userName = value; }
        }

        private string password;
        public string Password
        {
            get { return password; }
            set { password = value; }
        }

        private ServiceStartMode startMode;
        public ServiceStartMode StartMode
        {
            get { return startMode; }
            set { startMode = value; }
        }

        private string displayName;
        public string DisplayName
        {
            get { return displayName; }
            set { displayName = value; }
        }

        /// <summary>
        /// Becomes the description of the installed service.
        /// </summary>
        private string comment;
        public string Comment
        {
            get { return comment; }
            set { comment = value; }
        }

        private string[] dependencies;
        public string[] Dependencies
        {
            get { return dependencies; }
            set { dependencies = value; }
        }
    }
}
