/*
 * Base type for activity finalizers, each overriding FinalizeActivity to map parameters.
 */
using Evmeto.IntegrationModule.Discovery;

namespace Evmeto.DataManipulation.Discovery
{
    public abstract class DataManipulationFinalizer
    {
        public abstract void FinalizeActivity(IFinalizeContext context);
    }
}
