/*
 * Builds the attachment lookup form around a Search By discovery choice. Attachment ID offers one
 * mandatory integer ID and outputs for a single object. Any other value, including an unset choice
 * that falls back to Filters, offers smart filters, a mandatory request ID, a limit, an ordering
 * property and a direction, with outputs for a collection. GetRequestAttachmentFinalizer repeats
 * the same branch to pick its parameter set.
 */
namespace Evmeto.AutomationPortal.Discovery
{
    using System.Collections;
    using Core;
    using Extensions;
    using IntegrationModule.Common.Extensions;
    using IntegrationModule.Discovery;
    using Models;
    using Internal;

    public class GetRequestAttachmentDesigner : ActivityDesignerBase
    {
        public GetRequestAttachmentDesigner(
            IDesignContext context,
            IAutomationPortalService automationPortalService) : base(context, automationPortalService)
        {
        }

        public override void DesignActivity()
        {
            // A null or empty choice becomes Filters, the same default the finalizer applies, so
            // both sides agree on which branch a fresh activity uses.
            var searchBy = GetDiscovery("Search By").IfNullOrEmpty("Filters");

            AddSmartDiscovery("Search By")
                .WithValue(searchBy)
                .WithOptions("Attachment ID", "Filters");

            AddSmartParameter("Connection")
                .WithDataType<Hashtable>()
                .IsMandatory(true);

            if (searchBy == "Attachment ID")
            {
                AddSmartOutputsForObject<AutomationAttachment>();

                AddSmartParameter("AttachmentId")
                    .WithDataType<int>()
                    .IsMandatory(true);
            }
            else
            {
                // Get Request Attachments

                AddSmartFilters<AutomationAttachment>();
                AddSmartOutputsForCollection<AutomationAttachment>();

                AddSmartParameter("Limit").WithDataType<int>();
                AddSmartParameter("Descending").WithDataType<bool>();

                AddSmartParameter("RequestId")
                    .WithDataType<int>()
                    .IsMandatory(true);

                AddSmartParameter("OrderBy")
                    .WithPropertyBrowser<AutomationAttachment>();
            }
        }
    }
}
