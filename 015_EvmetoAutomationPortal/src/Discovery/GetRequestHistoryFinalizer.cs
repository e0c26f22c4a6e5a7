/*
 * Maps every value declared by GetRequestHistoryDesigner to the activity parameter of the same
 * name, with the filter rows gathered into one Filters parameter. No parameter set is selected, in
 * line with the designer's single fixed form.
 */
namespace Evmeto.AutomationPortal.Discovery
{
    using Core;
    using IntegrationModule.Discovery;
    using Extensions;

    public class GetRequestHistoryFinalizer : ActivityFinalizerBase
    {
        public GetRequestHistoryFinalizer(
            IFinalizeContext context,
            IAutomationPortalService portalService) : base(context, portalService)
        {
        }

        public override void FinalizeActivity()
        {
            SetParameter("Filters").UsingSmartFilters();
            SetParameter("Limit").ToParameter("Limit");
            SetParameter("OrderBy").ToParameter("OrderBy");
            SetParameter("Descending").ToParameter("Descending");
            SetParameter("RequestId").ToParameter("RequestId");
            SetParameter("Connection").ToParameter("Connection");
        }
    }
}
