/*
 * Sets up the activity in one of two modes chosen by "Search By", which falls back to "Filters"
 * when it is empty. "Request ID" mode returns one request plus a Data output and needs a
 * RequestId. "Filters" mode returns a collection and adds filter, limit, order and direction
 * inputs. Connection is mandatory in both modes, and GetRequestFinalizer must use the same mode
 * strings and default.
 */
using Evmeto.AutomationPortal.Core;
using Evmeto.AutomationPortal.Internal;
using Evmeto.AutomationPortal.Core.Data;
using Evmeto.IntegrationModule.Common;
using Evmeto.IntegrationModule.Common.Extensions;
using Evmeto.IntegrationModule.Discovery;
using System.Collections;
using System.Management.Automation;

namespace Evmeto.AutomationPortal.Discovery
{
	public class GetRequestDesigner : ActivityDesignerBase
	{
		public GetRequestDesigner(IDesignContext context, IAutomationPortalService automationPortalService)
			: base(context, automationPortalService)
		{ }

		public override void DesignActivity()
		{
			var searchByMode = GetDiscovery("Search By").IfNullOrEmpty("Filters");
			AddSmartDiscovery("Search By")
				.WithValue(searchByMode)
				.WithOptions("Request ID", "Filters");

			// Connection
			AddSmartParameter("Connection").WithDataType<Hashtable>().IsMandatory(true);

			// The comparison is exact, so any value other than "Request ID" takes the filters
			// branch.
			if (searchByMode == "Request ID")
			{
				AddSmartOutputsForObject<AutomationRequest>();
				AddSmartOutput("Data")
					.WithDataType(typeof(PSCustomObject));

				AddSmartParameter("IncludeSecureData")
					.WithDataType<bool>();

				AddSmartParameter("RequestId")
					.WithDataType<int>()
					.IsMandatory(true);
			}
		    else
		    {
		        AddSmartFilters<AutomationRequest>();
		        AddSmartOutputsForCollection<AutomationRequest>();

		        AddSmartParameter("Limit")
		            .WithDataType<int>();
		        AddSmartParameter("Descending")
		            .WithDataType<bool>();
		        AddSmartParameter("OrderBy")
		            .WithPropertyBrowser<AutomationRequest>();
		    }
        }
	}
}
