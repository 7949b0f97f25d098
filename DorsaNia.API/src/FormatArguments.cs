/*
 * Builds text from a composite format string and a comma-separated list of property references.
 * The references are resolved by reflection against the event, its EventContext or the
 * ReceiverContext. PrepareArguments turns each reference into a target object plus property name,
 * PrepareValues reads the properties, and string.Format fills the placeholders. The current local
 * time always sits at index 0, so the first listed property is {1}.
 */
using System;
using System.Reflection;

namespace DorsaNia.API
{
    public class FormatArguments
    {
        public static string Format(string format, string arguments, GeneratorEvent generatorEvent,
            EventContext eventContext, ReceiverContext receiverContext)
        {
            Arg[] preparedArguments = PrepareArguments(arguments, generatorEvent, eventContext, receiverContext);

            object[] values = PrepareValues(preparedArguments);

            return string.Format(format, values);
        }

        private static Arg[] PrepareArguments(string arguments, GeneratorEvent generatorEvent, EventContext eventContext, ReceiverContext receiverContext)
        {
            if (string.IsNullOrEmpty(arguments))
            {
                return null;
            }

            string[] argumentParts = arguments.Split(',');

            Arg[] preparedArguments = new Arg[argumentParts.Length];

            for (int i = 0; i < argumentParts.Length; i++)
            {
                preparedArguments[i] = new Arg();

                string typename;
                string propertyname;

                // A reference without a dot targets the event itself. Otherwise the text before
                // the first dot picks the target, compared case-insensitively, and any prefix
                // other than ReceiverContext or EventContext also falls back to the event.
                // Example: "Id,EventContext.ReceiverReturn" yields the event with Id, then the
                // event context with ReceiverReturn.
                if (argumentParts[i].IndexOf('.') == -1)
                {
                    typename = "Event";
                    propertyname = argumentParts[i];
                }
                else 
                {
                    typename = argumentParts[i].Substring(0, argumentParts[i].IndexOf('.'));
                    propertyname = argumentParts[i].Substring(argumentParts[i].IndexOf('.')+1);
                }


                switch (typename.ToLower())
                {
                    case "receivercontext":
                        preparedArguments[i].objectArgument = receiverContext;
                        preparedArguments[i].propertyName = propertyname;
                        break;
                    case "eventcontext":
                        preparedArguments[i].objectArgument = eventContext;
                        preparedArguments[i].propertyName = propertyname;
                        break;
                    default:
                        preparedArguments[i].objectArgument = generatorEvent;
                        preparedArguments[i].propertyName = propertyname;
                        break;
                }
            }

            return preparedArguments;
        }

        /// <summary>
        /// A null argument list yields just the time, so only {0} can be used. Each property is
        /// fetched with a case-insensitive public or non-public property get. Any lookup failure is
        /// swallowed and leaves that slot null, which string.Format prints as empty.
        /// </summary>
        private static object[] PrepareValues(Arg[] preparedArguments)
        {
            if (preparedArguments == null)
            {
                return new object[] { DateTime.Now };
            }

            object[] values = new object[preparedArguments.Length + 1];

            for (int i = 0; i < preparedArguments.Length; i++)
            {
                if (preparedArguments[i].objectArgument != null && !string.IsNullOrEmpty(preparedArguments[i].propertyName))
                {
                    try
                    {
                        values[i + 1] = preparedArguments[i].objectArgument.GetType().InvokeMember(preparedArguments[i].propertyName,
                             BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.Instance | BindingFlags.Static | BindingFlags.IgnoreCase | BindingFlags.FlattenHierarchy | BindingFlags.GetProperty,
                             null, preparedArguments[i].objectArgument, null);
                    }
                    catch { }
                }
            }

            values[0] = DateTime.Now;

            return values;
        }
    }

    /// <summary>
    /// Pairs the object a reference points at with the property name to read from it.
    /// </summary>
    internal class Arg
    {
        public object objectArgument;
        public string propertyName;
    }
}
