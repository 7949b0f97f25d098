using DorsaNia.API;

namespace DorsaNia
{
    /// <summary>
    /// An event in a group: the generator event and its context in that group
    /// </summary>
    internal class ReceiverEvent
    {
        GeneratorEvent generatorEvent;
        EventContext eventContext;

        public GeneratorEvent GeneratorEvent
        {
            get { return generatorEvent; }
            set { generatorEvent = value; }
        }

        public EventContext EventContext
        {
            get { return eventContext; }
            set { eventContext = value; }
        }
    }
}
