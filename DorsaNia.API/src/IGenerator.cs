/*
 * Defines a generator's lifecycle: Initialize with its context, Run, Stop, and the NewEvent
 * notification.
 */
using System;

namespace DorsaNia.API
{
    public interface IGenerator
    {
        void Initialize(GeneratorContext context);
        void Run();
        void Stop();
        event EventHandler<GeneratorEvent> NewEvent;
    }
}
