/*
 * Turns the cascading service, folder and offering choices into constant parameter values under
 * the Name parameter set, and packs the dynamic field parameters into Data.
 */
namespace Evmeto.AutomationPortal.Discovery
{
    using Core;
    using Extensions;
    using IntegrationModule.Discovery;

    public class NewRequestFinalizer : ActivityFinalizerBase
    {
        public NewRequestFinalizer(
            IFinalizeContext context,
            IAutomationPortalService portalService) : base(context, portalService)
        {
        }

        public override void FinalizeActivity()
        {
            // The set is chosen before the early returns, so it stays selected even when the
            // offering or service is missing and nothing else gets mapped.
            UseParameterSet("Name");

            if (!TryGetDiscovery("Offering", out string offeringName))
            {
                return;
            }

            if (!TryGetDiscovery("Service", out string serviceName))
            {
                return;
            }

            SetParameter("Connection").ToParameter("Connection");
            SetParameter("ServiceName").ToConstantValue(serviceName);

            // A folder is passed only when one was chosen and is not blank; otherwise FolderName
            // is left unset.
            if (TryGetDiscovery("Folder", out string folderName) && !string.IsNullOrWhiteSpace(folderName))
            {
                SetParameter("FolderName").ToConstantValue(folderName);
            }

            SetParameter("OfferingName").ToConstantValue(offeringName);

            SetParameter("Data").UsingDynamicSmartParameters();

            if (IsParameterSet("__External_Ref_ID__"))
            {
                SetParameter("ExternalId").ToParameter("__External_Ref_ID__");
            }
        }
    }
}
