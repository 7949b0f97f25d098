using System.Collections.Generic;
using System.Threading;
using DorsaNia.API;

namespace DorsaNia
{
    /// <summary>
    /// A generator of the dispatcher, the groups subscribing to it and the thread running it
    /// </summary>
    internal class GeneratorPoolEntry
    {
        string name;
        IGenerator generator;
        GeneratorConfiguration configuration;
        List<string> groupSubscribers = new List<string>();
        Thread thread;

        /// <summary>
        /// Generator Name
        /// </summary>
        public string Name
        {
            get { return name; }
            set { name = value; }
        }

        public IGenerator Generator
        {
            get { return generator; }
            set { generator = value; }
        }

        public GeneratorConfiguration Configuration
        {
            get { return configuration; }
            set { configuration = value; }
        }

        /// <summary>
        /// Names of the groups subscribing to the generator
        /// </summary>
        public List<string> GroupSubscribers
        {
            get { return groupSubscribers; }
        }

        /// <summary>
        /// The thread, named after the generator, that runs Generator.Run once started.
        /// It is created at the first read, so Name and Generator must be set before.
        /// </summary>
        public Thread Thread
        {
            get
            {
                if (thread == null)
                {
                    thread = new Thread(new ThreadStart(generator.Run));
                    thread.Name = name;
                }
                return thread;
            }
        }
    }
}
