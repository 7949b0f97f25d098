/*
 * Parses the command line and picks one mode: run as a Windows service, run as a console form,
 * install the service or remove it, with help text as the fallback. The first mode key present
 * wins, tested in the order service, console, install, remove. Every mode reads the Name value.
 * Any exception thrown during parsing or in the chosen mode is caught and shown with the help text
 * as an error.
 */
using System;
using System.Collections.Generic;
using System.ServiceProcess;
using System.Windows.Forms;
using System.Text;

namespace DorsaNia
{
    static class Program
    {
        static void Main()
        {
            try
            {
                // Runs first so that help and error text written to the console is visible when
                // the program is started from a command prompt.
                Output.Initialize();
                Dictionary<string, CommandLineValue> parameters = AnalyseOptions();
                
                // Option keys are the DorsaNiaOption names as text, matching the keys declared in
                // AnalyseOptions.
                if (parameters.ContainsKey(DorsaNiaOption.Service.ToString()))
                { 
                    //Run as service
                    CoreService service = new CoreService();
                    // Indexing throws KeyNotFoundException when Name was not parsed; the catch
                    // below turns that into help text plus an error.
                    service.ServiceName = parameters[DorsaNiaOption.Name.ToString()].OptionValue;
                    // With AutoLog off, ServiceBase writes no start and stop entries to the event
                    // log on its own.
                    service.AutoLog = false;
                    
                    // Initialize runs before ServiceBase.Run, which blocks until the service
                    // stops.
                    service.Initialize(false);
                    ServiceBase.Run(service);
                }
                else if (parameters.ContainsKey(DorsaNiaOption.Console.ToString()))
                {
                    //run as console Winform application
                    FrmConsole console = new FrmConsole();
                    console.Initialize(parameters[DorsaNiaOption.Name.ToString()].OptionValue);
                    // Application.Run shows the form and blocks until it closes.
                    Application.Run(console);                    
                }
                else if (parameters.ContainsKey(DorsaNiaOption.Install.ToString()))
                {
                    //install service
                    string value;
                    // Options start from the service name; each setting below is applied only when
                    // it is given on the command line.
                    InstallOptions options = new InstallOptions(parameters[DorsaNiaOption.Name.ToString()].OptionValue);
                    if (parameters.ContainsKey(DorsaNiaOption.Account.ToString()))
                    {
                        value = parameters[DorsaNiaOption.Account.ToString()].OptionValue;
                        // Parsing ignores case, so "localsystem" works; an unknown name throws
                        // ArgumentException, which is reported through the catch below.
                        options.ServiceAccount = (System.ServiceProcess.ServiceAccount)Enum.Parse(typeof(System.ServiceProcess.ServiceAccount), value, true);
                    }
                    if (parameters.ContainsKey(DorsaNiaOption.Comment.ToString()))
                    {
                        options.Comment = parameters[DorsaNiaOption.Comment.ToString()].OptionValue;
                    }
                    if (parameters.ContainsKey(DorsaNiaOption.Dependencies.ToString()))
                    {
                        // Dependencies use the multi-value OptionValues rather than the single
                        // OptionValue.
                        options.Dependencies = parameters[DorsaNiaOption.Dependencies.ToString()].OptionValues;
                    }
                    if (parameters.ContainsKey(DorsaNiaOption.Display.ToString()))
                    {
                        options.DisplayName = parameters[DorsaNiaOption.Display.ToString()].OptionValue;
                    }
                    if (parameters.ContainsKey(DorsaNiaOption.Password.ToString()))
                    {
                        options.Password = parameters[DorsaNiaOption.Password.ToString()].OptionValue;
                    }
                    if (parameters.ContainsKey(DorsaNiaOption.StartMode.ToString()))
                    {
                        value = parameters[DorsaNiaOption.StartMode.ToString()].OptionValue;
                        // Same case-insensitive parse as for Account, here into ServiceStartMode.
                        options.StartMode = (ServiceStartMode)Enum.Parse(typeof(ServiceStartMode), value, true);
                    }
                    if (parameters.ContainsKey(DorsaNiaOption.Username.ToString()))
                    {
                        options.UserName = parameters[DorsaNiaOption.Username.ToString()].OptionValue;
                    }
                    Installer.Install(options);
                }
                else if (parameters.ContainsKey(DorsaNiaOption.Remove.ToString()))
                {
                    //Remove service
                    Installer.Uninstall(parameters[DorsaNiaOption.Name.ToString()].OptionValue);
                }
                else
                {
                    ShowHelp();
                }
            }
            catch (Exception ex)
            {
                // Any failure, including a bad option or a failed install, ends here and prints
                // help followed by the exception.
                ShowHelp(ex);
            }
        }

        /// <summary>
        /// Initialize Command Line Usage
        /// </summary>
        static Dictionary<string, CommandLineValue> AnalyseOptions()
        {
            #region define general options and options subset
            CommandLineOption[] options;
            CommandLineOption[] subservice, subconsole, subinstall, subremove;
            // Each mode carries its own subset of options, and every subset declares Name.
            subservice = new CommandLineOption[]
            {
                new CommandLineOption(DorsaNiaOption.Name.ToString(), true, true)
            };
            subconsole = new CommandLineOption[]
            {
                new CommandLineOption(DorsaNiaOption.Name.ToString(), true, true)
            };
            subinstall = new CommandLineOption[]
            {
                new CommandLineOption(DorsaNiaOption.Name.ToString(), true, true),
                new CommandLineOption(DorsaNiaOption.Account.ToString(), false, true, "LocalSystem", false, new string[] { "LocalService", "LocalSystem", "NetworkService", "User" }),
                new CommandLineOption(DorsaNiaOption.Username.ToString(), false, true),
                new CommandLineOption(DorsaNiaOption.Password.ToString(), false, true),
                new CommandLineOption(DorsaNiaOption.StartMode.ToString(), false, true, "Manual", false, new string[] { "Automatic", "Disabled", "Manual" }),
                new CommandLineOption(DorsaNiaOption.Display.ToString(), false, true),
                new CommandLineOption(DorsaNiaOption.Comment.ToString(), false, true),
                new CommandLineOption(DorsaNiaOption.Dependencies.ToString(), false, true, true)
            };
            subremove = new CommandLineOption[]
            {
                new CommandLineOption(DorsaNiaOption.Name.ToString(), true, true)
            };
            // These are the top-level switches. Help has no subset, and Main has no branch for it,
            // so it reaches ShowHelp through the final else.
            options = new CommandLineOption[]
            {
                new CommandLineOption(DorsaNiaOption.Service.ToString(), false, subservice),
                new CommandLineOption(DorsaNiaOption.Console.ToString(), false, subconsole),
                new CommandLineOption(DorsaNiaOption.Install.ToString(), false, subinstall),
                new CommandLineOption(DorsaNiaOption.Remove.ToString(), false, subremove),
                new CommandLineOption(DorsaNiaOption.Help.ToString(), false)
            };
            #endregion

            CommandLineAnalyser analyser = new CommandLineAnalyser();
            analyser.AddOption(options);
            // Returns option names mapped to their parsed values; Main tests whether an option was
            // given with ContainsKey.
            return analyser.Analyse();
        }    

        /// <summary> 
        /// Show help usage
        /// </summary>
        static void ShowHelp()
        {
            // Passing null selects the informational message instead of an error.
            ShowHelp(null);
        }

        /// <summary>
        /// Show help usage and exception
        /// </summary>
        static void ShowHelp(Exception ex)
        {
            StringBuilder builder = new StringBuilder();
            builder.AppendLine("To use under Service Control Manager");
            builder.AppendLine("DorsaNia -Service -Name:<ServiceName>");
            builder.AppendLine("");
            builder.AppendLine("To install service");
            builder.AppendLine("DorsaNia -Install -Name:<ServiceName> [-Account:LocalService|LocalSystem|NetworkService|User] [-UserName:<myUser>] [-Password:<myPassword>] [-StartMode:Automatic|Manual|Disabled] [-Display:<displayName>] [-Comment:<displayComment>] [-Dependencies:<serviceName>[,<serviceName>]]");
            builder.AppendLine("");
            builder.AppendLine("To remove service");
            builder.AppendLine("DorsaNia -Remove -Name:<ServiceName>");
            builder.AppendLine("");
            builder.AppendLine("To use console mode");
            builder.AppendLine("DorsaNia -Console -Name:<ServiceName>");
            builder.AppendLine("");
            builder.AppendLine("To show help");
            builder.AppendLine("DorsaNia -Help");
            // With an exception, the full exception text is appended and everything is written as
            // an error entry; otherwise the help is written as information.
            if(ex!=null)
            {            
                builder.AppendLine("");
                builder.AppendLine("Error occurs : "+ex.ToString());
                builder.AppendLine("");
                Output.ShowError(builder.ToString());            
            }
            else
            {
                Output.ShowMessage(builder.ToString());            
            }
        }
    }
}
