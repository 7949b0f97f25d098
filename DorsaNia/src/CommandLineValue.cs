using System;

namespace DorsaNia
{
	/// <summary>
	/// Rappresent a option
	/// </summary>
	internal class CommandLineValue
	{
		CommandLineOption option;
		bool valueIsPresent;
		string [] optionValues;
		
		#region constructor
		/// <summary>
		/// Holds an option that was given with no value; OptionValue must not be read on it,
		/// because optionValues stays null.
		/// </summary>
		public CommandLineValue(CommandLineOption opt)
		{
			option=opt;
			valueIsPresent=false;
			optionValues=null;
		}

		/// <summary>
		/// Creates a new instance of CommandLineValue
		/// </summary>
		/// <param name="opt">Describes the CommandLineOption to analyse</param>
		/// <param name="optionvalue">the analysed option value</param>
		public CommandLineValue(CommandLineOption opt,string optionvalue)
		{
			option=opt;
			valueIsPresent=true;
			optionValues=new string []{ optionvalue };
			// Throws right away when the value is not in the option's ValueList, so no instance
			// holds a disallowed value.
			CheckValue();
		}
		
		/// <summary>
		/// Creates a new instance of CommandLineValue
		/// </summary>
		/// <param name="opt">Describes the CommandLineOption to analyse</param>
		/// <param name="optionvalues">the analysed option values</param>
		public CommandLineValue(CommandLineOption opt,string [] optionvalues)
		{
			option=opt;
			valueIsPresent=true;
			optionValues=optionvalues;
			CheckValue();
		}
		#endregion constructor

		#region properties
		public bool ValueIsPresent
		{
			get { return valueIsPresent; }
			set { valueIsPresent=value; }
		}

		/// <summary>
		/// Only the first value is returned. It throws when the option was given without a value.
		/// </summary>
		public string OptionValue
		{
			get { return optionValues[0]; }
		}

		public string[] OptionValues
		{
			get { return optionValues; }
			// Each assignment is checked again against ValueList, so a disallowed value throws
			// here as well.
			set 
			{ 
				optionValues=value;
				CheckValue();
			}
		}

		public CommandLineOption Option
		{
			get { return option; }
		}
		#endregion properties

		/// <summary>
		/// Check the value against the possible values define in the option
		/// </summary>
		/// <exception cref="System.Exception">exception if the value is not allowed</exception>
		private void CheckValue()
		{
			// A null ValueList means any value is accepted. The comparison ignores case.
			if (option.ValueList!=null)
			{
				bool found;
				foreach (string val in optionValues)
				{
					// control in value list specification
					found=false;
					{
						foreach (string valcheck in option.ValueList)
						{
							if (string.Compare(val, valcheck, true)==0)
							{
								found=true;
								break;
							}
						}
					}

					if (!found)
					{
						System.Text.StringBuilder allowedvalues=new System.Text.StringBuilder("Incorrect value '"+val+"' for option '"+option.OptionName+"' (must be one of these : ");
						foreach (string valcheck in option.ValueList)
						{
							allowedvalues.Append("'"+valcheck+"',");
						}
						// Removes the trailing comma. For the list 'a','b' the message ends
						// "'a','b')".
						allowedvalues.Remove(allowedvalues.Length-1,1);
						allowedvalues.Append(")");
						throw new System.Exception(allowedvalues.ToString());
					}
				}
			}
		}
	}
}
