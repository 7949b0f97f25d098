/*
 * Declares the numeric codes for how an event sequence ends, whether a receiver lets the next one
 * run, event priority (0 Highest to 4 Lowest), receiver synchronization and receiver threading.
 */
namespace DorsaNia.API
{
    public enum EndCode
    {
        EndSequence = 0,
        StopSequence = 1,
        StopService = 2
    }

    public enum ConditionalReturn
    {
        StopSequence = 0,
        CallNextReceiver = 1
    }

    public enum EventPriority
    {
        Highest = 0,
        AboveNormal = 1,
        Normal = 2,
        BelowNormal = 3,
        Lowest = 4,
    }

    public enum ReceiverSynchronization
    {
        Independant = 0,
        ReceiversLine = 1,
        GeneratorLine = 2
    }

    public enum ReceiverThreading
    {
        MonoThread = 0,
        PoolThread = 1
    }

}
