/*
 * Builds the design-time inputs for reading one request's data as a cascade: DesignActivity asks
 * for a Service, OnServiceSelected then offers Folder and Offering choices, and OnOfferingSelected
 * adds the Connection and RequestId parameters plus one output per offering field. Each step runs
 * only once the previous choice has a value. Changing Service clears the stored Folder, and
 * changing Service or Folder clears the stored Offering. Secure fields become outputs only when
 * "Include Secure Data" is true, and that choice is shown only for offerings that have secure
 * fields.
 */
using Evmeto.AutomationPortal.Core;
using Evmeto.AutomationPortal.Internal;
using Evmeto.AutomationPortal.Core.Data;
using Evmeto.IntegrationModule.Common;
using Evmeto.IntegrationModule.Discovery;
using System.Collections;
using System.Linq;

namespace Evmeto.AutomationPortal.Discovery
{
	public class GetRequestDataDesigner : ActivityDesignerBase
	{
		public GetRequestDataDesigner(IDesignContext context, IAutomationPortalService automationPortalService)
			: base(context, automationPortalService)
		{ }

		public override void DesignActivity()
		{
			AddSmartDiscovery("Service")
				.WithOptions(ServiceNames);

			// Until a service is chosen, design stops here, so no folder, offering, parameter or
			// output is added.
			if (!TryGetDiscovery("Service", out string serviceName))
			{
				return;
			}

			var service = GetServiceByName(serviceName);

			OnServiceSelected(service);
		}

		private void OnOfferingSelected(AutomationOffering offering)
		{
			// The stored choice is read before the discovery is added again, so WithValue keeps
			// the user's current selection.
			var includeSecureData = GetDiscovery<bool>("Include Secure Data");
			if (offering.Fields.Any(field => field.FieldType == FieldType.SecureTextBox))
			{
				AddSmartDiscovery("Include Secure Data")
					.WithValue(includeSecureData.ToString())
					.WithOptions(new[] { bool.FalseString, bool.TrueString });
			}

			AddSmartParameter("Connection").WithDataType<Hashtable>().IsMandatory(true);
			AddSmartParameter("RequestId").WithDataType<int>().IsMandatory(true);

			// Secure fields are kept only if the flag is true. For example, an offering with a
			// text field A and a secure field B gives output A alone when the flag is false, and A
			// and B when it is true.
			var fields = offering.Fields.Where(field => field.FieldType != FieldType.SecureTextBox || includeSecureData);
			foreach (var field in fields)
			{
				AddSmartOutput(field.Id)
					.WithDisplayName(field.Name)
					.WithDescription(field.Description ?? string.Empty)
					.WithDataType(field.FieldType.GetDataType());
			}

			// The extra external reference output appears only for offerings that require an
			// external id.
			if (offering.RequiresExternalId)
			{
				AddSmartOutput("__External_Ref_ID__")
					.WithDisplayName("ExternalId")
					.WithDescription("External Ref. ID")
					.WithDataType<string>();
			}
		}

		private void OnServiceSelected(AutomationService service)
		{
			// A new Service resets Folder to empty, so a folder name from the previous service is
			// not carried over.
			var folderName = IsChanged("Service") ? string.Empty : GetDiscovery("Folder");
			var folderNames = GetFolderNames(service);
			AddSmartDiscovery("Folder")
				.IsOptional(true)
				.WithValue(folderName)
				.WithOptions(folderNames);

			// Offering is cleared if either Service or Folder changed, because the list of valid
			// offerings depends on both.
			var offeringName = IsChanged("Service", "Folder") ? string.Empty : GetDiscovery("Offering");

			// An empty Folder means offerings are listed from the whole service. Otherwise they
			// come only from the chosen folder, and the offering is looked up in that folder.
			if (string.IsNullOrEmpty(folderName))
			{
				AddSmartDiscovery("Offering")
					.WithValue(offeringName)
					.WithOptions(GetOfferingNames(service));

				// Parameters and outputs are added only after an offering name is stored.
				if (!string.IsNullOrEmpty(offeringName))
				{
					OnOfferingSelected(GetOfferingByName(service, offeringName));
				}
			}
			else
			{
				var folder = GetFolderByName(service, folderName);
				AddSmartDiscovery("Offering")
					.WithValue(offeringName)
					.WithOptions(GetOfferingNames(folder));

				if (!string.IsNullOrEmpty(offeringName))
				{
					OnOfferingSelected(GetOfferingByName(folder, offeringName));
				}
			}
		}
	}
}
