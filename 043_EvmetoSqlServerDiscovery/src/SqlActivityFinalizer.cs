/*
 * Base for finalizers; each activity overrides FinalizeActivity.
 */
using Evmeto.IntegrationModule.Discovery;

namespace Evmeto.SqlServer.Discovery
{
    public abstract class SqlActivityFinalizer
    {
        public abstract void FinalizeActivity(IFinalizeContext context);
    }
}
