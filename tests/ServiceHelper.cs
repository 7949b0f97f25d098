using System;
using System.Configuration;
using System.Diagnostics;
using System.IO;
using System.Text;
using System.Threading;
using DorsaNia.API;
using Xunit;

namespace DorsaNia.Tests
{
    /// <summary>
    /// Configuration texts and services as the program reads and runs them
    /// </summary>
    internal static class TestService
    {
        private static object forlock = new object();

        /// <summary>
        /// A whole configuration file holding the given service elements
        /// </summary>
        public static string Config(string services)
        {
            return "<?xml version=\"1.0\" encoding=\"utf-8\"?><configuration><configSections>"
                + "<section name=\"DorsaNia\" type=\"DorsaNia.Configuration, DorsaNia\"/></configSections>"
                + "<DorsaNia><services>" + services + "</services></DorsaNia></configuration>";
        }

        /// <summary>
        /// A file of the repository, found from the test's folder upward
        /// </summary>
        public static string RepositoryFile(string relative)
        {
            for (DirectoryInfo d = new DirectoryInfo(AppDomain.CurrentDomain.BaseDirectory); d != null; d = d.Parent)
            {
                if (File.Exists(Path.Combine(d.FullName, "DorsaNia.sln")))
                    return Path.Combine(d.FullName, relative);
            }
            throw new DirectoryNotFoundException("repository root above " + AppDomain.CurrentDomain.BaseDirectory);
        }

        /// <summary>
        /// The service of that name in the configuration text (null when no service has it),
        /// read as DorsaNia.exe reads its own configuration file
        /// </summary>
        public static ServiceConfiguration LoadService(string configText, string name)
        {
            string file = Path.Combine(Path.GetTempPath(), "DorsaNia-" + Guid.NewGuid().ToString("N") + ".config");
            File.WriteAllText(file, configText);
            try
            {
                ExeConfigurationFileMap map = new ExeConfigurationFileMap();
                map.ExeConfigFilename = file;
                Configuration section = (Configuration)ConfigurationManager.OpenMappedExeConfiguration(map, ConfigurationUserLevel.None).GetSection("DorsaNia");
                return section.Services.GetElement(name);
            }
            finally
            {
                File.Delete(file);
            }
        }

        /// <summary>
        /// The dispatcher of the service initialized as CoreService.Initialize and MainCore do
        /// (under console, with no logger); its generators are not started.
        /// </summary>
        public static Dispatcher CreateDispatcher(ServiceConfiguration service)
        {
            string name = service.ServiceName;
            lock (forlock)
            {
                if (!PerformanceCounterCategory.Exists(name))
                {
                    CounterCreationDataCollection counters = new CounterCreationDataCollection();
                    counters.Add(new CounterCreationData(CoreService.CounterName, "", PerformanceCounterType.NumberOfItems32));
                    PerformanceCounterCategory.Create(name, "", PerformanceCounterCategoryType.MultiInstance, counters);
                }
            }
            ServiceContext context = new ServiceContext(name, service.TimeoutOnStop, service.EmptyQueueOnStop, service.DispatcherFrequency, true);
            Dispatcher dispatcher = new Dispatcher(context, new LoggerAggregate());
            dispatcher.Initialize(service.Generators, service.Groups);
            dispatcher.PrepareQueues();
            dispatcher.InitializeReceivers();
            return dispatcher;
        }

        /// <summary>
        /// Dispatch passes as MainCore runs them, until done is true
        /// </summary>
        public static void RunPasses(Dispatcher dispatcher, Func<bool> done)
        {
            DateTime limit = DateTime.Now.AddSeconds(90);
            while (!done())
            {
                Assert.True(DateTime.Now < limit, "dispatch passes did not reach their end in time");
                dispatcher.Dispatch();
                dispatcher.LaunchReceivers();
                dispatcher.EmptyGarbage();
                Thread.Sleep(20);
            }
        }

        /// <summary>
        /// Waits until condition is true, failing after the given seconds
        /// </summary>
        public static void WaitFor(Func<bool> condition, int seconds, string what)
        {
            DateTime limit = DateTime.Now.AddSeconds(seconds);
            while (!condition())
            {
                Assert.True(DateTime.Now < limit, "timeout waiting for " + what);
                Thread.Sleep(100);
            }
        }
    }

    /// <summary>
    /// DorsaNia.exe run under mono-service (-Service -Name:name), or in its console window
    /// (-Console -Name:name), in a temporary folder, which is its working folder; the configuration text given becomes its DorsaNia.exe.config.
    /// Dispose kills it if still running and deletes the folder.
    /// </summary>
    internal sealed class ServiceRun : IDisposable
    {
        private Process process;
        private StringBuilder output = new StringBuilder();

        public ServiceRun(string configText, string name, bool console = false)
        {
            Folder = Path.Combine(Path.GetTempPath(), "DorsaNia-" + Guid.NewGuid().ToString("N"));
            string bin = Path.Combine(Folder, "bin");
            Directory.CreateDirectory(bin);
            foreach (string file in Directory.GetFiles(AppDomain.CurrentDomain.BaseDirectory, "DorsaNia*"))
            {
                File.Copy(file, Path.Combine(bin, Path.GetFileName(file)));
            }
            File.WriteAllText(Path.Combine(bin, "DorsaNia.exe.config"), configText);

            string kernel32 = TestService.RepositoryFile("stubs/kernel32/libkernel32.so");
            if (!File.Exists(kernel32))
                Process.Start("sh", TestService.RepositoryFile("stubs/kernel32/build.sh")).WaitForExit();

            ProcessStartInfo info = console
                ? new ProcessStartInfo("mono", Path.Combine(bin, "DorsaNia.exe") + " -Console -Name:" + name)
                : new ProcessStartInfo("mono-service",
                "--no-daemon -l:" + Path.Combine(Folder, "lock") + " -d:" + Folder + " " + Path.Combine(bin, "DorsaNia.exe") + " -Service -Name:" + name);
            info.WorkingDirectory = Folder;
            info.UseShellExecute = false;
            info.RedirectStandardOutput = true;
            info.RedirectStandardError = true;
            info.EnvironmentVariables["LD_PRELOAD"] = kernel32;
            process = new Process();
            process.StartInfo = info;
            process.OutputDataReceived += (s, e) => { lock (output) { output.AppendLine(e.Data); } };
            process.ErrorDataReceived += (s, e) => { lock (output) { output.AppendLine(e.Data); } };
            process.Start();
            process.BeginOutputReadLine();
            process.BeginErrorReadLine();
        }

        public string Folder { get; private set; }

        /// <summary>
        /// What the process wrote on its console
        /// </summary>
        public string Output
        {
            get { lock (output) { return output.ToString(); } }
        }

        public string[] Lines(string file)
        {
            return Record.Read(Path.Combine(Folder, file));
        }

        /// <summary>
        /// Sends a signal: TERM stops the service, USR1 pauses it, USR2 continues it
        /// </summary>
        public void Signal(string signal)
        {
            Process.Start("kill", "-" + signal + " " + process.Id).WaitForExit();
        }

        public void WaitForExit()
        {
            Assert.True(process.WaitForExit(120000), "the service did not end; its output:\n" + Output);
            process.WaitForExit();
        }

        public void Stop()
        {
            Signal("TERM");
            WaitForExit();
        }

        public void Dispose()
        {
            if (!process.HasExited)
            {
                Signal("KILL");
                process.WaitForExit(10000);
            }
            process.Dispose();
            try { Directory.Delete(Folder, true); }
            catch (IOException) { }
        }
    }
}
