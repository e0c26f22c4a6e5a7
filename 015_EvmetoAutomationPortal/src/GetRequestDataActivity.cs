/*
 * Publishes a request's field values, with the list of published data built at design time from a
 * chosen service, optional folder and offering. Design shows a Service list, and each selection
 * triggers Redesign. Redesign cascades through OnServiceSelected and OnOfferingSelected to add
 * Folder, Offering, Request ID and Include Secure Data properties and one output per offering
 * field. At run time only Request ID and Include Secure Data are read; the request is fetched,
 * each data entry is published, and the External ID is published when present.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Evmeto.AutomationPortal.Core.Data;
using Evmeto.AutomationPortal.Internal;
using Evmeto.IntegrationModule.Common.Extensions;
using Microsoft.SystemCenter.Orchestrator.Integration;

namespace Evmeto.AutomationPortal
{
    [Activity("Get Request Data")]
    public sealed class GetRequestDataActivity : ActivityBase
    {
        protected override void HandleDesign(DesignContext context)
        {
            context.AddProperty("Service").WithListBrowser(context.ServiceNames).WithRedesign();
        }

        protected override void HandleExecute(ExecuteContext context)
        {
            int requestId = context.GetRequestId();
            bool includeSecureData = context.GetValueOrDefault<bool>("Include Secure Data", false);

            AutomationRequest request = context.Requests.Get(requestId, includeSecureData);

            foreach (RequestDataOutput output in request.Data)
            {
                context.Publish(output);
            }

            // External ID is published only when non-empty; at design time it is declared only for
            // offerings that require one.
            if (request.ExternalId.IsNotNullOrEmpty())
            {
                context.Publish("External ID", request.ExternalId);
            }
        }

        protected override void HandleRedesign(RedesignContext context)
        {
            string serviceName = context.GetValueOrDefault<string>("Service");
            context.AddProperty("Service").WithDefaultValue(serviceName).WithListBrowser(context.ServiceNames).WithRedesign();

            // With no service chosen, only the Service list is shown.
            if (serviceName.IsNullOrEmpty())
            {
                return;
            }

            AutomationService service = context.GetServiceByName(serviceName);
            OnServiceSelected(context, service);
        }

        private static void OnOfferingSelected(RedesignContext context, AutomationOffering offering)
        {
            context.AddProperty("Request ID");

            if (offering.RequiresExternalId)
            {
                context.AddPublishedData("External ID").WithDataType<string>().WithDescription("External Ref. ID");
            }

            bool includeSecureData = context.GetValueOrDefault<bool>("Include Secure Data", false);

            // The flag is offered only for offerings with secure fields, but its previous value is
            // read above regardless.
            if (offering.HasSecureFields())
            {
                context.AddProperty("Include Secure Data").WithBooleanBrowser().WithDefaultValue(includeSecureData);
            }

            foreach (AutomationField field in offering.Fields)
            {
                // Secure text box fields become outputs only when Include Secure Data is on; an
                // offering with one plain and one secure field shows one output by default and two
                // once the flag is set.
                if (field.FieldType != FieldType.SecureTextBox || includeSecureData)
                {
                    context.AddPublishedData(field.Name)
                        .WithFieldType(field.FieldType)
                        .WithDescription(field.Description ?? string.Empty);
                }
            }
        }

        private static void OnServiceSelected(RedesignContext context, AutomationService service)
        {
            // Changing the service resets the folder to "(none)", and changing the service or
            // folder clears the offering, so choices from a previous service or folder are not
            // carried over.
            string folderName = context.IsChanged("Service") ? "(none)" :
                context.GetValueOrDefault<string>("Folder").IfNullOrEmpty("(none)");

            context.AddProperty("Folder")
                .WithDefaultValue(folderName)
                .WithListBrowser(new[] { "(none)" }.Concat(context.GetFolderNames(service)))
                .WithRedesign();

            string offeringName = context.IsChanged("Service", "Folder") ? string.Empty :
                context.GetValueOrDefault<string>("Offering");

            // With "(none)" the offering list covers the whole service; otherwise only the chosen
            // folder's offerings are listed.
            if ("(none)".Equals(folderName, StringComparison.Ordinal))
            {
                context.AddProperty("Offering")
                    .WithDefaultValue(offeringName)
                    .WithListBrowser(context.GetOfferingNames(service))
                    .WithRedesign();

                if (offeringName.IsNullOrEmpty())
                {
                    return;
                }

                OnOfferingSelected(context, context.GetOfferingByName(service, offeringName));
            }
            else
            {
                AutomationFolder folder = context.GetFolderByName(service, folderName);

                context.AddProperty("Offering")
                    .WithDefaultValue(offeringName)
                    .WithListBrowser(context.GetOfferingNames(folder))
                    .WithRedesign();

                bool includeSecureData = context.GetValueOrDefault<bool>("Include Secure Data", false);

                // In the folder branch, Include Secure Data is added whatever the offering is, and
                // toggling it triggers a redesign.
                context.AddProperty("Include Secure Data")
                    .WithBooleanBrowser()
                    .WithDefaultValue(includeSecureData)
                    .WithRedesign();

                if (offeringName.IsNullOrEmpty())
                {
                    return;
                }

                OnOfferingSelected(context, context.GetOfferingByName(folder, offeringName));
            }
        }
    }
}
