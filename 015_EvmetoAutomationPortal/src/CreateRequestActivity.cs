/*
 * Creates a portal request from a chosen service offering. At design time the properties cascade:
 * picking a Service triggers a redesign that adds Folder and Offering lists, and picking an
 * Offering adds an External ID property when required plus one property per editable offering
 * field. At run time the same Service, Folder and Offering values are resolved back to the
 * offering, and its field values are built into request data together with the optional External
 * ID. The created request is then published.
 */
using Evmeto.AutomationPortal.Core.Data;
using Evmeto.AutomationPortal.Internal;
using Evmeto.IntegrationModule.Common.Extensions;
using Microsoft.SystemCenter.Orchestrator.Integration;
using System.Linq;

namespace Evmeto.AutomationPortal
{
    [Activity("Create Request")]
    public sealed class CreateRequestActivity : ActivityBase
    {
        protected override void HandleDesign(DesignContext context)
        {
            // Only Service is offered at first; WithRedesign makes a change to it call
            // HandleRedesign, which builds the rest.
            context.AddProperty("Service")
                .WithListBrowser(context.ServiceNames)
                .WithRedesign();
        }

        protected override void HandleExecute(ExecuteContext context)
        {
            var offering = GetOffering(context);
            // External ID exists only for offerings that require it, so it stays null otherwise.
            var externalId = context.GetValueOrDefault("External ID", (string)null);

            var data = new CreateRequestDataBuilder(offering).BuildData(context.Inputs, externalId);
            var request = context.PortalService.Requests.Create(data);

            context.Publish(request);
        }

        protected override void HandleRedesign(RedesignContext context)
        {
            var serviceName = context.GetValueOrDefault("Service", (string)null);

            // Service is re-added with the current choice as its default so the selection survives
            // the redesign.
            context.AddProperty("Service")
                .WithDefaultValue(serviceName)
                .WithListBrowser(context.ServiceNames)
                .WithRedesign();

            // With no service chosen there is nothing to cascade, so Folder and Offering are left
            // out.
            if (serviceName.IsNullOrEmpty())
                return;

            var service = context.GetServiceByName(serviceName);
            OnServiceSelected(context, service);
        }

        private static AutomationOffering GetOffering(ExecuteContext context)
        {
            string serviceName = context.GetValueOrDefault("Service", (string)null).ThrowIfNullOrEmpty(() => new InvalidActivityException("You must select a Service"));

            string offeringName = context.GetValueOrDefault("Offering", (string)null).ThrowIfNullOrEmpty(() => new System.InvalidOperationException("You must select an Offering"));
            var service = context.GetServiceByName(serviceName);

            // An empty Folder counts as "(none)", the same entry the folder list offers, meaning
            // the offering sits directly under the service.
            string folderName = context.GetValueOrDefault("Folder", (string)null).IfNullOrEmpty("(none)");

            if (folderName.Equals("(none)", System.StringComparison.Ordinal))
                return context.GetOfferingByName(service, offeringName);

            var folder = context.GetFolderByName(service, folderName);
            return context.GetOfferingByName(folder, offeringName);
        }

        private static void OnOfferingSelected(RedesignContext context, AutomationOffering offering)
        {
            if (offering.RequiresExternalId)
            {
                context.AddProperty("External ID");
            }

            // Only fields passing IsMutable become inputs; the rest are not shown in the designer.
            var inputFields = offering.Fields.Where(x => x.IsMutable());

            foreach (AutomationField field in inputFields)
            {
                context.AddProperty(field.Name)
                    .IsRequired(field.IsRequired)
                    .WithFieldAppropriateBrowser(field)
                    .WithSafeDefaultValue(field.DefaultValue)
                    .PasswordProtect(FieldType.SecureTextBox == field.FieldType && field.Masked);
            }

            context.AddOutputsFor<AutomationRequest>();
        }

        private static void OnServiceSelected(RedesignContext context, AutomationService service)
        {
            // A newly changed Service resets Folder to "(none)", since the old folder name came
            // from the previous service's list.
            string selectedFolder = context.IsChanged("Service") ? "(none)" : context.GetValueOrDefault("Folder", (string)null).IfNullOrEmpty("(none)");

            context.AddProperty("Folder")
                .WithDefaultValue(selectedFolder)
                .WithListBrowser(new[] { "(none)" }.Concat(context.GetFolderNames(service)))
                .WithRedesign();

            // A change to Service or Folder clears Offering; for example, switching folders
            // empties it so an offering must be chosen again from the new list.
            string selectedOffering = context.IsChanged("Service", "Folder") ? string.Empty : context.GetValueOrDefault("Offering", (string)null);

            if ("(none)".Equals(selectedFolder, System.StringComparison.Ordinal))
            {
                context.AddProperty("Offering")
                    .WithDefaultValue(selectedOffering)
                    .WithListBrowser(context.GetOfferingNames(service))
                    .WithRedesign();

                // Without an offering the field properties and outputs are not added yet.
                if (selectedOffering.IsNullOrEmpty())
                    return;

                var offering = context.GetOfferingByName(service, selectedOffering);
                OnOfferingSelected(context, offering);
            }
            else
            {
                var folder = context.GetFolderByName(service, selectedFolder);
                context.AddProperty("Offering")
                    .WithDefaultValue(selectedOffering)
                    .WithListBrowser(context.GetOfferingNames(folder))
                    .WithRedesign();

                if (selectedOffering.IsNullOrEmpty())
                    return;

                var offering = context.GetOfferingByName(folder, selectedOffering);
                OnOfferingSelected(context, offering);
            }
        }
    }
}
