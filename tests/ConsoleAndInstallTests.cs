/*
 * Starts DorsaNia.exe under mono as a user would, checking that install and remove finish without
 * error, that bad options print the help hint with the matching error, and that the console window
 * of the Demo service starts and stops it when its buttons are clicked through xdotool.
 */
using System;
using System.Diagnostics;
using System.IO;
using System.Linq;
using Xunit;

namespace DorsaNia.Tests
{
    /// <summary>
    /// xUnit runs the tests of one collection one after another, so tests in the "Display"
    /// collection never use the display at the same time.
    /// </summary>
    [Collection("Display")]
    public class ConsoleAndInstallTests
    {
        /// <summary>
        /// DorsaNia.exe run with the arguments, as a user starts it; returns what it printed
        /// </summary>
        private static string RunDorsaNia(string arguments, out int exitCode)
        {
            ProcessStartInfo info = new ProcessStartInfo("mono", Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "DorsaNia.exe") + " " + arguments);
            info.UseShellExecute = false;
            info.RedirectStandardOutput = true;
            info.RedirectStandardError = true;
            // The process gets the repository's stub kernel32 library through LD_PRELOAD.
            info.EnvironmentVariables["LD_PRELOAD"] = TestService.RepositoryFile("stubs/kernel32/libkernel32.so");
            using (Process process = Process.Start(info))
            {
                // Stdout is read to its end before stderr, and all of it becomes the assertion
                // message if the process does not exit within 60 s.
                string output = process.StandardOutput.ReadToEnd() + process.StandardError.ReadToEnd();
                Assert.True(process.WaitForExit(60000), output);
                exitCode = process.ExitCode;
                return output;
            }
        }

        [Fact]
        public void InstallAndRemoveRunToTheirEnd()
        {
            int exitCode;
            // Install, then remove, the same service name; each must exit with 0 and print no
            // "Error occurs".
            string output = RunDorsaNia("-Install -Name:DorsaNiaTest -Account:LocalService -StartMode:Automatic -Display:Test -Comment:Test -Dependencies:a,b", out exitCode);
            Assert.Equal(0, exitCode);
            Assert.DoesNotContain("Error occurs", output);
            output = RunDorsaNia("-Remove -Name:DorsaNiaTest", out exitCode);
            Assert.Equal(0, exitCode);
            Assert.DoesNotContain("Error occurs", output);
        }

        [Theory]
        [InlineData("-Install -Name:DorsaNiaTest -StartMode:Sometimes", "Incorrect value 'Sometimes' for option 'StartMode'")]
        [InlineData("-Install -Name:DorsaNiaTest -Account:Nobody", "Incorrect value 'Nobody' for option 'Account'")]
        [InlineData("-Install", "Option 'Name' is mandatory")]
        [InlineData("-Console -Name:NoSuchService", "unable to find configuration of service 'NoSuchService'")]
        public void BadCommandShowsHelpWithError(string arguments, string error)
        {
            int exitCode;
            string output = RunDorsaNia(arguments, out exitCode);
            // Each bad command must print both the hint on showing help and the specific error.
            Assert.Contains("To show help", output);
            Assert.Contains(error, output);
        }

        /// <summary>
        /// Runs xdotool on the display of the tests (xvfb-run) and returns what it printed
        /// </summary>
        private static string XDoTool(string arguments)
        {
            ProcessStartInfo info = new ProcessStartInfo("xdotool", arguments);
            info.UseShellExecute = false;
            info.RedirectStandardOutput = true;
            using (Process process = Process.Start(info))
            {
                string output = process.StandardOutput.ReadToEnd();
                process.WaitForExit();
                // Trimmed, so a command that prints nothing gives "", which the click checks take
                // as success.
                return output.Trim();
            }
        }

        [Fact]
        public void ConsoleWindowStartsAndStopsTheService()
        {
            using (ServiceRun run = new ServiceRun(File.ReadAllText(TestService.RepositoryFile("DorsaNia/App.config")), "Demo", true))
            {
                string window = "";
                // The window id is kept from the search that finds the visible window titled
                // "DorsaNia - Demo".
                TestService.WaitFor(() => (window = XDoTool("search --onlyvisible --name \"DorsaNia - Demo\"")) != "", 90, "the console window");
                Assert.Contains(run.Lines("Demo.log"), l => l.EndsWith("Service Demo initialized"));

                // Start, then Stop, clicked as a user does, again until the window answers (a
                // button is disabled once clicked)
                TestService.WaitFor(() => XDoTool("windowraise " + window + " mousemove --window " + window + " 49 23 click 1") == ""
                    && run.Lines("Demo.log").Any(l => l.EndsWith("Service Demo started")), 60, "the start");
                // After Start, wait until PlugReceiver has logged stopping an event, so at least
                // one event has run before Stop is clicked.
                TestService.WaitFor(() => run.Lines("Demo.log").Any(l => l.Contains("PlugReceiver Plug stop an event")), 60, "an event run");
                // The Stop click is repeated like Start until the log shows stopping.
                TestService.WaitFor(() => XDoTool("windowraise " + window + " mousemove --window " + window + " 130 23 click 1") == ""
                    && run.Lines("Demo.log").Any(l => l.EndsWith("Service Demo stopping")), 60, "the stop");
                // The stop is complete only when the last log line is "stopped".
                TestService.WaitFor(() => run.Lines("Demo.log").Last().EndsWith("Service Demo stopped"), 60, "the end of the stop");

                // Demo.txt must begin with a line ending "start" and finish with one ending "end".
                string[] lines = run.Lines("Demo.txt");
                Assert.EndsWith("start", lines.First());
                Assert.EndsWith("end", lines.Last());
            }
        }
    }
}
