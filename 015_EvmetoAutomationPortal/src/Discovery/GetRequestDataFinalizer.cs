/*
 * Maps the Connection and RequestId inputs to the same-named parameters and passes the "Include
 * Secure Data" choice as a fixed IncludeSecureData value.
 */
using Evmeto.AutomationPortal.Core;
using Evmeto.IntegrationModule.Discovery;

namespace Evmeto.AutomationPortal.Discovery
{
	public class GetRequestDataFinalizer : ActivityFinalizerBase
	{
		public GetRequestDataFinalizer(IFinalizeContext context, IAutomationPortalService portalService)
			: base(context, portalService)
		{ }

		public override void FinalizeActivity()
		{
			SetParameter("Connection").ToParameter("Connection");
			SetParameter("RequestId").ToParameter("RequestId");

			// The design-time choice is copied in as a constant, so it is not bound to any runtime
			// input.
			var includeSecureData = GetDiscovery<bool>("Include Secure Data");
			SetParameter("IncludeSecureData").ToConstantValue(includeSecureData);
		}
	}
}
