using System.Collections;
using System.Configuration.Install;
using System.Reflection;
using System.ServiceProcess;

namespace DorsaNia
{
    /// <summary>
    /// Registers the service with the service control manager, or removes it
    /// </summary>
    internal static class Installer
    {
        /// <summary>
        /// Install the service
        /// </summary>
        /// <param name="options">the installation options</param>
        public static void Install(InstallOptions options)
        {
            using (TransactedInstaller installer = CreateInstaller(options))
            {
                installer.Install(new Hashtable());
            }
        }

        /// <summary>
        /// Remove the service
        /// </summary>
        /// <param name="serviceName">name of the service</param>
        public static void Uninstall(string serviceName)
        {
            using (TransactedInstaller installer = CreateInstaller(new InstallOptions(serviceName)))
            {
                installer.Uninstall(null);
            }
        }

        /// <summary>
        /// Build the installer of the service process and of the service
        /// </summary>
        private static TransactedInstaller CreateInstaller(InstallOptions options)
        {
            ServiceProcessInstaller processInstaller = new ServiceProcessInstaller();
            processInstaller.Account = options.ServiceAccount;
            processInstaller.Username = options.UserName;
            processInstaller.Password = options.Password;

            ServiceInstaller serviceInstaller = new ServiceInstaller();
            serviceInstaller.ServiceName = options.ServiceName;
            serviceInstaller.DisplayName = options.DisplayName;
            serviceInstaller.Description = options.Comment;
            serviceInstaller.StartType = options.StartMode;
            serviceInstaller.ServicesDependedOn = options.Dependencies;

            TransactedInstaller installer = new TransactedInstaller();
            installer.Installers.Add(processInstaller);
            installer.Installers.Add(serviceInstaller);

            // The service control manager starts this executable in service mode
            string commandLine = "\"" + Assembly.GetExecutingAssembly().Location + "\" -" + DorsaNiaOption.Service.ToString()
                + " -" + DorsaNiaOption.Name.ToString() + ":" + options.ServiceName;
            installer.Context = new InstallContext(null, new string[] { "/assemblypath=" + commandLine });

            return installer;
        }
    }
}
