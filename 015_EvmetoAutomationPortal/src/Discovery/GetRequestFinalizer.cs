/*
 * Turns the design-time inputs into command parameters. It uses the same "Search By" default as
 * GetRequestDesigner, so both classes always agree on the mode. Request ID mode selects the
 * RequestId parameter set. Filters mode converts the filters into an expression.
 */
using Evmeto.AutomationPortal.Core;
using Evmeto.IntegrationModule.Common;
using Evmeto.IntegrationModule.Common.Extensions;
using Evmeto.IntegrationModule.Discovery;

namespace Evmeto.AutomationPortal.Discovery
{
	public class GetRequestFinalizer : ActivityFinalizerBase
	{
		/// <summary>
		/// As a static readonly field, this one provider is shared by every finalizer instance.
		/// </summary>
		private static readonly PowerShellFormatProvider FormatProvider = new PowerShellFormatProvider();

		public GetRequestFinalizer(IFinalizeContext context, IAutomationPortalService portalService)
			: base(context, portalService)
		{ }

		public override void FinalizeActivity()
		{
			var searchByMode = GetDiscovery("Search By").IfNullOrEmpty("Filters");

			if (searchByMode == "Request ID")
			{
				// A parameter set is chosen only in this branch, and the filters branch names
				// none.
				UseParameterSet("RequestId");
				SetParameter("RequestId").ToParameter("RequestId");
				SetParameter("Connection").ToParameter("Connection");

				SetParameter("IncludeSecureData").ToParameter("IncludeSecureData");
			}
			else
			{
				SetParameter("Limit").ToParameter("Limit");
				SetParameter("OrderBy").ToParameter("OrderBy");
				// Filters are written as a single expression formatted for PowerShell, not passed
				// on as a plain parameter value.
				SetParameter("Filters").ToFilterExpression(FormatProvider);
				SetParameter("Connection").ToParameter("Connection");

				SetParameter("Descending").ToParameter("Descending");
			}
		}
	}
}
