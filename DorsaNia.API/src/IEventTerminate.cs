/*
 * Defines a callback told how an event's processing ended, given its context and a logger.
 */
namespace DorsaNia.API
{
    public interface IEventTerminate
    {
        void Terminate(EventContext eventContext, EndCode code, ILogger logger);
    }
}
