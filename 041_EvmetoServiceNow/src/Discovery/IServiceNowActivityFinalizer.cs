/*
 * Contract for completing a ServiceNow activity through an IFinalizeContext.
 */
using Evmeto.IntegrationModule.Discovery;

namespace Evmeto.ServiceNow.Discovery
{
    public interface IServiceNowActivityFinalizer
    {
        void FinalizeActivity(IFinalizeContext context);
    }
}
