/*
 * Reads the same Search By discovery as the designer, defaulting to Filters, and picks the
 * matching parameter set. A single lookup uses the AttachmentId set; otherwise the RequestId set
 * is used, with limit, order, direction and the smart filters.
 */
namespace Evmeto.AutomationPortal.Discovery
{
    using Core;
    using Extensions;
    using IntegrationModule.Common.Extensions;
    using IntegrationModule.Discovery;

    public class GetRequestAttachmentFinalizer : ActivityFinalizerBase
    {
        public GetRequestAttachmentFinalizer(
            IFinalizeContext context,
            IAutomationPortalService portalService) : base(context, portalService)
        {
        }

        public override void FinalizeActivity()
        {
            // This default has to equal the designer's. If they differed, a blank choice would
            // show one form in the designer but select the other parameter set here.
            var searchBy = GetDiscovery("Search By").IfNullOrEmpty("Filters");

            if (searchBy == "Attachment ID")
            {
                UseParameterSet("AttachmentId");

                SetParameter("Connection").ToParameter("Connection");
                SetParameter("AttachmentId").ToParameter("AttachmentId");
            }
            else
            {
                UseParameterSet("RequestId");

                SetParameter("Connection").ToParameter("Connection");
                SetParameter("RequestId").ToParameter("RequestId");
                SetParameter("Limit").ToParameter("Limit");
                SetParameter("OrderBy").ToParameter("OrderBy");
                SetParameter("Descending").ToParameter("Descending");
                SetParameter("Filters").UsingSmartFilters();
            }
        }
    }
}
