/*
 * Builds a cascading request form. The user picks a service, then optionally one of its folders,
 * then an offering from that folder or from the service. Only after an offering is chosen are the
 * connection, the offering's fields that pass IsMutable and an optional external ID added. When
 * IsChanged reports that an earlier choice changed, the later choices are reset to empty. Each
 * field becomes a dynamic smart parameter whose name is wrapped in double hashes.
 * NewRequestFinalizer reads the same Service, Folder and Offering discoveries and gathers the
 * dynamic values into its Data parameter.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using Evmeto.AutomationPortal.Core;
using Evmeto.IntegrationModule.Discovery;
using Evmeto.AutomationPortal.Core.Data;
using Evmeto.AutomationPortal.Internal;
using Evmeto.IntegrationModule.Common.Extensions;

namespace Evmeto.AutomationPortal.Discovery
{
    public class NewRequestDesigner : ActivityDesignerBase
    {
        public NewRequestDesigner(IDesignContext context, IAutomationPortalService automationPortalService) : base(context, automationPortalService)
        {
        }

        public override void DesignActivity()
        {
            var chosenService = GetDiscovery("Service");

            AddSmartDiscovery("Service")
                .WithValue(chosenService)
                .WithOptions(ServiceNames);

            // With no service chosen, only the Service picker is shown and nothing else is added.
            if (string.IsNullOrWhiteSpace(chosenService))
            {
                return;
            }

            var service = GetServiceByName(chosenService);

            OnServiceSelected(service);
        }

        /// <summary>
        /// Turns one offering field into a dynamic parameter. The key is the field name wrapped in
        /// hashes, so Size becomes ##Size## while the display name stays Size. Mandatory, default
        /// and data type come from the field, and the value is marked secure only for a masked
        /// SecureTextBox.
        /// </summary>
        private void AddSmartParameter(AutomationField field)
        {
            // Only dropdown, checkbox and radio button fields get options, with deleted values
            // dropped; every other field type gets an empty list.
            IEnumerable<object> FormatOptions()
            {
                switch (field.FieldType)
                {
                    case FieldType.Dropdown:
                    case FieldType.CheckBox:
                    case FieldType.RadioButton:
                        {
                            return field.Values.Where(x => !x.IsDeleted).Select(x => x.Value);
                        }
                    default:
                        {
                            return Array.Empty<object>();
                        }
                }
            }

            object FormatDefaultValue()
            {
                // A checkbox default of "true" or "False" becomes a boolean. Any text that
                // bool.TryParse rejects is passed on as the original string.
                if (field.FieldType == FieldType.CheckBox && bool.TryParse(field.DefaultValue, out var boolValue))
                {
                    return boolValue;
                }

                return field.DefaultValue;
            }

            AddSmartParameter($"##{field.Name}##")
                .IsDynamic(true)
                .WithOptions(FormatOptions())
                .WithDisplayName(field.Name)
                .IsMandatory(field.IsRequired)
                .WithDefaultValue(FormatDefaultValue())
                .WithDataType(field.FieldType.GetDataType())
                .IsSecure(field.FieldType == FieldType.SecureTextBox && field.Masked);
        }

        private void OnOfferingSelected(AutomationOffering offering)
        {
            AddSmartParameter("Connection")
                .WithDataType<Hashtable>()
                .IsMandatory(true);

            foreach (var field in offering.Fields.Where(x => x.IsMutable()))
            {
                AddSmartParameter(field);
            }

            if (offering.RequiresExternalId)
            {
                AddSmartParameter("__External_Ref_ID__")
                    .WithDisplayName("ExternalId")
                    .IsMandatory(true);
            }

            AddSmartOutputsForObject<AutomationRequest>();
        }

        private void OnServiceSelected(AutomationService service)
        {
            // A newly changed service resets the folder to empty, so a folder name from the
            // previous service is not kept as selected.
            var chosenFolder = IsChanged("Service")
                ? string.Empty
                : GetDiscovery("Folder");

            AddSmartDiscovery("Folder")
                .IsOptional(true)
                .WithValue(chosenFolder)
                .WithOptions(GetFolderNames(service));

            // A change to either the service or the folder resets the offering choice to empty.
            var chosenOfferingName = IsChanged("Service", "Folder")
                ? string.Empty
                : GetDiscovery("Offering");

            if (chosenFolder.IsNullOrEmpty())
            {
                AddSmartDiscovery("Offering")
                    .WithValue(chosenOfferingName)
                    .WithOptions(GetOfferingNames(service));

                if (string.IsNullOrEmpty(chosenOfferingName))
                {
                    return;
                }

                var serviceOffering = GetOfferingByName(service, chosenOfferingName);

                OnOfferingSelected(serviceOffering);
            }
            else
            {
                var folder = GetFolderByName(service, chosenFolder);

                AddSmartDiscovery("Offering")
                    .WithValue(chosenOfferingName)
                    .WithOptions(GetOfferingNames(folder));

                if (string.IsNullOrEmpty(chosenOfferingName))
                {
                    return;
                }

                var folderOffering = GetOfferingByName(folder, chosenOfferingName);

                OnOfferingSelected(folderOffering);
            }
        }
    }
}
