/*
 * Base for finalizers; unlike designers, it holds no database server.
 */
using Evmeto.IntegrationModule.Discovery;

namespace Evmeto.SqlServer.Discovery
{
    public abstract class SqlActivityFinalizer
    {
        public abstract void FinalizeActivity(IFinalizeContext context);
    }
}
