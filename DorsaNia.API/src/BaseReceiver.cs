/*
 * Gives receivers a base that keeps the ReceiverContext passed to Initialize in a protected field,
 * makes Terminate a no-op and leaves Run to subclasses.
 */
namespace DorsaNia.API
{
    public abstract class BaseReceiver : IReceiver
    {

        #region IReceiver Membres

        public virtual void Initialize(ReceiverContext ctx)
        {
            context = ctx;
        }

        public virtual void Terminate()
        {

        }

        #endregion

        #region IReceiver Membres

        public abstract void Run(GeneratorEvent generatorEvent, EventContext eventContext);

        #endregion

        protected ReceiverContext context;
    }
}
