/*
 * DesignActivity receives an IDesignContext to declare the activity; FinalizeActivity receives an
 * IFinalizeContext.
 */
namespace Evmeto.IntegrationModule.Discovery
{
    public interface IDiscoveryGateway
    {
        void DesignActivity(IDesignContext context);

        void FinalizeActivity(IFinalizeContext context);
    }
}
