/*
 * Gives a generator its configuration, logger and identity, and builds the events it raises,
 * stamped with its service and generator names. The factory overloads chain down either to the
 * plain GeneratorEvent constructor or to reflection over a caller-supplied GeneratorEvent subtype.
 * They use the default priority when none is given.
 */
using System;
using System.Collections.Generic;

namespace DorsaNia.API
{
    public class GeneratorContext
    {
        public GeneratorContext(string sn, string n, IInitialization i, ILogger l, EventPriority dp)
        {
            serviceName = sn;
            name = n;
            initialization = i;
            logger = l;
            defaultPriority = dp;
        }

        private ILogger logger;

        public ILogger Logger
        {
            get { return logger; }
        }

        private IInitialization initialization;

        public IInitialization Initialization
        {
            get { return initialization; }
        }

        private string name;

        public string Name
        {
            get { return name; }
        }

        private string serviceName;

        public string ServiceName
        {
            get { return serviceName; }
        }

        private EventPriority defaultPriority;

        public GeneratorEvent GetNewGeneratorEvent()
        {
            return GetNewGeneratorEvent(defaultPriority);
        }

        public GeneratorEvent GetNewGeneratorEvent(EventPriority eventPriority)
        {
            return new GeneratorEvent(serviceName,name, eventPriority);
        }

        public GeneratorEvent GetNewGeneratorEvent(Type type)
        {
            return GetNewGeneratorEvent(type, defaultPriority);
        }

        /// <summary>
        /// The subtype needs a public constructor taking (string, string, EventPriority) in that
        /// order, the same shape as GeneratorEvent. A null type falls back to a plain
        /// GeneratorEvent. If construction fails, the error is logged and null is returned, so
        /// callers must check the result.
        /// </summary>
        public GeneratorEvent GetNewGeneratorEvent(Type type, EventPriority eventPriority)
        {
            if (type == null)
            {
                return GetNewGeneratorEvent(eventPriority);
            }

            GeneratorEvent evtarg = null;

            try
            {
                evtarg = (GeneratorEvent)Activator.CreateInstance(type, serviceName, name, eventPriority);
            }
            catch (Exception ex)
            {
                logger.Write(LoggerLevel.Error, "Error when creating an event of type " + type.AssemblyQualifiedName, ex);
            }

            return evtarg;
        }

        public GeneratorEvent GetNewGeneratorEvent(Type type, object[] args)
        {
            return GetNewGeneratorEvent(type, args, defaultPriority);
        }

        /// <summary>
        /// Extra arguments are appended after the service name, generator name and priority, so
        /// args {42, "x"} require a constructor (string, string, EventPriority, int, string). A
        /// null or empty array falls back to the three-argument form. A failure, including a null
        /// type, is logged and returns null.
        /// </summary>
        public GeneratorEvent GetNewGeneratorEvent(Type type, object[] args, EventPriority eventPriority)
        {
            if (args == null)
            {
                return GetNewGeneratorEvent(type, eventPriority);
            }

            if (args.Length == 0)
            {
                return GetNewGeneratorEvent(type, eventPriority);
            }

            object[] new_args = new object[3 + args.Length];

            new_args[0] = serviceName;
            new_args[1] = name;
            new_args[2] = eventPriority;

            args.CopyTo(new_args, 3);

            try
            {
                return (GeneratorEvent)Activator.CreateInstance(type, new_args);
            }
            catch (Exception ex)
            {
                logger.Write(LoggerLevel.Error, "Error when creating an event of type " + (type == null ? "null" : type.AssemblyQualifiedName), ex);
            }

            return null;
        }

    }
}
