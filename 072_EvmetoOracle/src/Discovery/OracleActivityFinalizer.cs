/*
 * Base class for activity finalizers; it keeps the gateway DiscoveryGateway passes in, and each
 * subclass implements FinalizeActivity.
 */
using Evmeto.IntegrationModule.Discovery;
using Evmeto.Oracle.Domain;
using Evmeto.IntegrationModule.Common.Extensions;
using Evmeto.IntegrationModule.Common;

namespace Evmeto.Oracle.Discovery
{
    public abstract class OracleActivityFinalizer
    {
        protected OracleActivityFinalizer(
            IDatabaseGateway database)
        {
            Database = database;
        }

        protected IDatabaseGateway Database { get; }

        public abstract void FinalizeActivity(IFinalizeContext context);
    }
}
