using System;
using System.Collections.Generic;
using System.Linq;

namespace DorsaNia
{
    /// <summary>
    /// Analyse the command line of the executable to determine the option to activate
    /// </summary>
    internal class CommandLineAnalyser
    {
        List<CommandLineOption> options = new List<CommandLineOption>();

        /// <summary>
        /// Add an accepted option in the command line
        /// </summary>
        /// <param name="option">the option that can be recognized by the analyser</param>
        public void AddOption(CommandLineOption option)
        {
            options.Add(option);
        }

        /// <summary>
        /// add an accepted option in the command line
        /// </summary>
        /// <param name="option">the option that can be recognized by the analyser</param>
        public void AddOption(CommandLineOption[] option)
        {
            options.AddRange(option);
        }

        /// <summary>
        /// Analyse the command line looking for the option define in the analyser
        /// </summary>
        /// <returns>an array contains all founded options</returns>
        public Dictionary<string,CommandLineValue> Analyse()
        {
            // GetCommandLineArgs includes the executable path as its first entry. That entry is
            // ignored unless it starts with '-'.
            string[] arguments = Environment.GetCommandLineArgs();
            return Analyse(arguments);
        }

        /// <summary>
        /// Analyse the arguments passed in parameter looking for the option define in the analyser
        /// </summary>
        /// <param name="arguments">a string representing the arguments passed to the application</param>
        /// <returns>an array contains all founded options</returns>
        public Dictionary<string, CommandLineValue> Analyse(string[] arguments)
        {
            Dictionary<string, CommandLineValue> valret = Analyse(arguments, options.ToArray());

            // check mutual exclusive option
            if(valret.Count>1)
                throw new Exception("Error : Some options are mutual exclusive, show help.");

            // check cmdline have mandatory options
            if(valret.Count==1)
            { // check sub-options
                CheckMandatoryOption(options, valret);

                // Sub-options come from the same argument list. The top-level option is then added
                // to their result, so the caller sees both in one dictionary.
                if(valret.ElementAt(0).Value.Option.SubOptions!=null)
                {
                    Dictionary<string, CommandLineValue> valretsubOption = Analyse(arguments,valret.ElementAt(0).Value.Option.SubOptions);
                    CheckMandatoryOption(valret.ElementAt(0).Value.Option.SubOptions, valretsubOption);

                    valretsubOption.Add(valret.ElementAt(0).Key, valret.ElementAt(0).Value);
                    return valretsubOption;
                }
            }
            
            // With no option at all, any mandatory top-level option makes this throw.
            CheckMandatoryOption(options, valret);
            return valret;
        }

        /// <summary>
        /// Analyse the arguments passed in parameter looking for the option define in the analyser
        /// </summary>
        /// <param name="arguments">a string representing the arguments passed to the application</param>
        /// <param name="listoptions">an array of all options to check</param>
        /// <returns>an array contains all founded options</returns>
        private Dictionary<string, CommandLineValue> Analyse(string[] arguments, CommandLineOption[] listoptions)
        {
            int pos;
            string option;
            // Keys ignore case, so "-Help" and "-help" map to the same entry.
            Dictionary<string,CommandLineValue> commandLineOptions = new Dictionary<string, CommandLineValue>(StringComparer.InvariantCultureIgnoreCase);
            if (listoptions == null) return commandLineOptions;
            
            foreach (string arg in arguments)
            {
                if (arg.Length > 0 && arg[0] == '-')
                {
                    // Splits at the first ':'. "-mode:a:b" gives the name "mode" and the value
                    // "a:b".
                    pos = arg.IndexOf(':');
                    if (pos == -1)
                        option = arg.Substring(1);
                    else
                        option = arg.Substring(1, pos - 1);

                    foreach (CommandLineOption item in listoptions)
                    {
                        if (string.Compare(item.OptionName, option, true) == 0)
                        {
                            // cmdline options found
                            CommandLineValue val = AnalyseOption(item, arg);
                            // Add throws when the same option appears twice on the command line.
                            commandLineOptions.Add(item.OptionName,val);
                        }
                    }
                }
            }

            return commandLineOptions;
        }

        /// <summary>
        /// Analyse the argument passed in parameter looking for the option define by option
        /// </summary>
        /// <param name="option">the option looking for in the argument</param>
        /// <param name="argument">the argument to analyse</param>
        /// <returns>an option with specification read in the argument</returns>
        private CommandLineValue AnalyseOption(CommandLineOption option, string argument)
        {
            CommandLineValue commandLineValue;
            int pos;
            string optionvaleur = null;

            pos = argument.IndexOf(':');
            // A trailing ':' with nothing after it, as in "-mode:", gives no value: a mandatory
            // value then takes its default or is refused; an optional one gets no default.
            if (pos != -1 && argument.Length > pos + 1)
                optionvaleur = argument.Substring(pos + 1);

            // Repeats the check in the branch just below; both throw the same message.
            if (option.ValueMandatory && option.ValueDefault == null && pos == -1)
                throw new Exception("Option '" + option.OptionName + "' must have a value");

            if (option.ValueMandatory)
            {
                if (optionvaleur == null)
                {
                    if (option.ValueDefault != null)
                        optionvaleur = option.ValueDefault;
                    else
                        throw new Exception("Option '" + option.OptionName + "' must have a value");
                }
            }
            else
            {
                // An optional value falls back to the default only when no ':' was written at all.
                if (pos == -1 && option.ValueDefault != null)
                    optionvaleur = option.ValueDefault;
            }

            if (optionvaleur != null)
            {
                // Multiple values split on ',' with no trimming. "a, b" gives "a" and " b", and "
                // b" fails a ValueList check.
                if (option.ValueMultiple)
                    commandLineValue = new CommandLineValue(option, optionvaleur.Split(','));
                else
                    commandLineValue = new CommandLineValue(option, optionvaleur);
            }
            else
            {
                commandLineValue = new CommandLineValue(option);
            }
            return commandLineValue;
        }

        /// <summary>
        /// Check if mandatory options are present
        /// </summary>
        /// <param name="opts">options array containing all the options</param>
        /// <param name="cmdLineOptions">options array containing all the options defined in the command line</param>
        /// <exception cref="System.Exception">an exception is emit if a mandatory option is not found</exception>
        private void CheckMandatoryOption(IEnumerable<CommandLineOption> opts, Dictionary<string, CommandLineValue> cmdLineOptions)
        {
            foreach (CommandLineOption option in opts)
            {
                // The lookup is by OptionName, the same key Analyse uses when it adds options.
                if (option.OptionMandatory && !cmdLineOptions.ContainsKey(option.OptionName))
                    throw new Exception("Error : Option '" + option.OptionName + "' is mandatory !");
            }
        }
    }
}
