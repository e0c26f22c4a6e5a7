/*
 * Contract for shaping a ServiceNow activity during design through an IDesignContext.
 */
using Evmeto.IntegrationModule.Discovery;

namespace Evmeto.ServiceNow.Discovery
{
    public interface IServiceNowActivityDesigner
    {
        void DesignActivity(IDesignContext context);
    }
}
