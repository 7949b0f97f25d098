/*
 * Holds the description of one accepted command-line option, which the analyser matches, ignoring
 * case, against arguments written as -name or -name:value. Each constructor only fills fields,
 * setting every flag it does not take to false and every array or default it does not take to
 * null; the properties read and write the fields with no checks.
 */
namespace DorsaNia
{
    internal class CommandLineOption
    {
        string optionName;
        /// <summary>
        /// When true, the analyser throws if its result has no entry under this name. For a
        /// sub-option this check runs only when its parent is the single top-level option found.
        /// </summary>
        bool optionMandatory;
        /// <summary>
        /// When true, a missing value takes valueDefault, and the analyser throws if there is no
        /// default. When false, the default is used only if the argument has no ':'.
        /// </summary>
        bool valueMandatory;
        string valueDefault;
        /// <summary>
        /// When true, the value is split on ',', so -mode:a,b gives the two values "a" and "b".
        /// </summary>
        bool valueMultiple;
        /// <summary>
        /// When not null, each value must equal one of these entries, ignoring case, or
        /// CommandLineValue throws an error that lists them.
        /// </summary>
        string[] valueList;
        /// <summary>
        /// Searched in the same arguments only when this is the single top-level option found; a
        /// null array means no search.
        /// </summary>
        CommandLineOption[] subOptions;

        #region constructor
        public CommandLineOption()
        {
            optionName = "";
            optionMandatory = false;
            valueDefault = null;
            valueMandatory = false;
            valueMultiple = false;
            valueList = null;
            subOptions = null;
        }

        public CommandLineOption(string optionname, bool optionmandatory)
        {
            optionName = optionname;
            optionMandatory = optionmandatory;
            valueDefault = null;
            valueMandatory = false;
            valueMultiple = false;
            valueList = null;
            subOptions = null;
        }

        public CommandLineOption(string optionname, bool optionmandatory, CommandLineOption[] suboptions)
        {
            optionName = optionname;
            optionMandatory = optionmandatory;
            valueDefault = null;
            valueMandatory = false;
            valueMultiple = false;
            valueList = null;
            subOptions = suboptions;
        }

        public CommandLineOption(string optionname, bool optionmandatory, bool valuemandatory)
        {
            optionName = optionname;
            optionMandatory = optionmandatory;
            valueMandatory = valuemandatory;
            valueDefault = null;
            valueMultiple = false;
            valueList = null;
            subOptions = null;
        }

        public CommandLineOption(string optionname, bool optionmandatory, bool valuemandatory, bool valuemultiple)
        {
            optionName = optionname;
            optionMandatory = optionmandatory;
            valueMandatory = valuemandatory;
            valueDefault = null;
            valueMultiple = valuemultiple;
            valueList = null;
            subOptions = null;
        }

        public CommandLineOption(string optionname, bool optionmandatory, bool valuemandatory, string valuedefault)
        {
            optionName = optionname;
            optionMandatory = optionmandatory;
            valueMandatory = valuemandatory;
            valueDefault = valuedefault;
            valueMultiple = false;
            valueList = null;
            subOptions = null;
        }

        /// <summary>
        /// Only this overload sets valueList, and it leaves subOptions null.
        /// </summary>
        public CommandLineOption(string optionname, bool optionmandatory, bool valuemandatory, string valuedefault, bool valuemultiple, string[] valuelist)
        {
            optionName = optionname;
            optionMandatory = optionmandatory;
            valueMandatory = valuemandatory;
            valueDefault = valuedefault;
            valueMultiple = valuemultiple;
            valueList = valuelist;
            subOptions = null;
        }
        #endregion constructor

        #region properties
        public string OptionName
        {
            get { return optionName; }
            set { optionName = value; }
        }

        public bool OptionMandatory
        {
            get { return optionMandatory; }
            set { optionMandatory = value; }
        }

        public string ValueDefault
        {
            get { return valueDefault; }
            set { valueDefault = value; }
        }

        public bool ValueMandatory
        {
            get { return valueMandatory; }
            set { valueMandatory = value; }
        }

        public bool ValueMultiple
        {
            get { return valueMultiple; }
            set { valueMultiple = value; }
        }

        public string[] ValueList
        {
            get { return valueList; }
            set { valueList = value; }
        }

        public CommandLineOption[] SubOptions
        {
            get { return subOptions; }
            set { subOptions = value; }
        }
        #endregion properties
    }
}
