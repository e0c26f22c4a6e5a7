/*
 * Picks one of three parameter sets (Id, Name or Default) from the same Search By value the
 * designer uses. It then maps only the inputs that the matching designer branch declared.
 */
namespace Evmeto.AutomationPortal.Discovery
{
    using Core;
    using Extensions;
    using IntegrationModule.Common.Extensions;
    using IntegrationModule.Discovery;

    public class GetServiceFinalizer : ActivityFinalizerBase
    {
        public GetServiceFinalizer(
            IFinalizeContext context,
            IAutomationPortalService portalService) : base(context, portalService)
        {
        }

        public override void FinalizeActivity()
        {
            // A blank choice becomes Filters here, as it does in the designer.
            var searchBy = GetDiscovery("Search By").IfNullOrEmpty("Filters");

            switch (searchBy)
            {
                case "Service ID":
                    UseParameterSet("Id");

                    SetParameter("ServiceId").ToParameter("ServiceId");
                    SetParameter("Connection").ToParameter("Connection");

                    break;

                case "Name":
                    UseParameterSet("Name");

                    // The designer's smart parameter is named Service, but it feeds the
                    // ServiceName parameter; renaming either side breaks lookup by name.
                    SetParameter("ServiceName").ToParameter("Service");
                    SetParameter("Connection").ToParameter("Connection");

                    break;

                default:
                    // Default covers Filters and any unrecognised choice, matching the designer's
                    // default branch.
                    UseParameterSet("Default");
                    SetParameter("Filters").UsingSmartFilters();

                    SetParameter("Limit").ToParameter("Limit");
                    SetParameter("OrderBy").ToParameter("OrderBy");
                    SetParameter("Connection").ToParameter("Connection");

                    SetParameter("Descending").ToParameter("Descending");
                    break;
            }
        }
    }
}
