/*
 * Defines a receiver's lifecycle: Initialize with its context, Run with an event and its shared
 * EventContext, then Terminate.
 */
namespace DorsaNia.API
{
    public interface IReceiver
    {
        void Initialize(ReceiverContext context);
        void Run(GeneratorEvent generatorEvent, EventContext eventContext);
        void Terminate();
    }
}
