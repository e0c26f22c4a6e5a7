/*
 * Base for the per-activity finalizers; each subclass implements FinalizeActivity and reaches the
 * client through the inherited lookups.
 */
namespace Evmeto.Zendesk.Discovery
{
    using Evmeto.IntegrationModule.Discovery;
    using Evmeto.Zendesk.Library.Domain;

    public abstract class DiscoveryFinalizer : DiscoveryBase
    {
        public abstract void FinalizeActivity(IFinalizeContext context);

        protected DiscoveryFinalizer(IZendeskClient zendeskClient) : base(zendeskClient)
        {
        }
    }
}
