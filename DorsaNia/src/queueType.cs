/*
 * Lists three queue kinds as enum values numbered zero to two, in declaration order.
 */
namespace DorsaNia
{
    public enum queueType
    {
        uniqueQueue,
        sequentialQueue,
        independantQueue
    }
}
