/*
 * Designs Get-AzureKaResource in stages. First the Search By choice is offered. Once a choice
 * exists, Connection and that mode's parameters are added. Then outputs are published from
 * AzureResourceInfo, with filtering enabled only in Filters mode. Fields refers to the static
 * AzureResourceInfo.Fields collection, so the filter values set during a design are written onto
 * FieldInfo objects shared by every later use in the process.
 */
using System.Collections.Generic;
using System.Linq;
using Evmeto.Azure.Infrastructure.Common;
using Evmeto.Azure.Infrastructure.Common.AzureObject;
using Evmeto.Azure.Infrastructure.Exceptions;
using Evmeto.Azure.Infrastructure.Extensions;
using Evmeto.Azure.Infrastructure.Integration.Data;
using Evmeto.IntegrationModule.Common.Extensions;
using Evmeto.IntegrationModule.Discovery;

namespace Evmeto.Azure.Infrastructure.Discovery
{
    public class GetAzureResourceDesigner : AzureActivityDesigner
    {
        private static readonly IEnumerable<string> SearchByOptions = Common.Strings.SearchByOptionsGetResource.List;
        private static readonly IEnumerable<FieldInfo> Fields = AzureResourceInfo.Fields;

        public GetAzureResourceDesigner(IDesignContext context, IAzureServiceProvider provider)
            : base(context, provider)
        {
        }

        public override void DesignActivity()
        {
            // Search By
            var searchBy = DesignSearchBy();

            if (searchBy.IsNullOrEmpty()) return; // outputs not yet known if searchBy not known

            DesignParams(searchBy);
            DesignOutputs(searchBy);
            return;
        }

        private void DesignOutputs(string searchBy)
        {
            // Both fields have filters in AzureResourceInfo, so .Filter is non-null here. The
            // allowed values are fetched from the provider again on each design.
            GetField("Location").Filter.Values = Provider.GetLocations();
            GetField("ResourceType").Filter.Values = Provider.GetResourceTypes();

            // The flag is true only for "Filters"; for example, "Tag Name" publishes the same
            // outputs without filters.
            DesignDynamicOutputs(Fields, searchBy == Common.Strings.SearchByOptionsGetResource.Filters);
        }

        private static FieldInfo GetField(string name)
        {
            // First throws InvalidOperationException when no field has that Name.
            return Fields.First(f => f.Name == name);
        }

        private string DesignSearchBy()
        {
            ClearOldDiscovery("Search By");
            var parameterBuilder = Context.AddDiscovery("Search By").WithValues(SearchByOptions);

            string searchBy = Context.GetSelection("Search By");
            // With nothing chosen, WithValue is skipped and null is returned, which stops
            // DesignActivity before any parameters or outputs are added.
            if (searchBy.IsNullOrEmpty()) return null;

            // Mandatory - only one search by can be performed at a time
            parameterBuilder.WithValue(searchBy);
            return searchBy;
        }

        private void DesignParams(string searchBy)
        {
            // Connection is added in every mode, before the mode-specific parameters.
            Context.AddParameter("Connection").WithDataType(typeof(System.Collections.Hashtable)).IsMandatory(true);

            switch (searchBy)
            {
                case Common.Strings.SearchByOptionsGetResource.ResourceId:
                    Context.AddParameter("ResourceId").WithDisplayName("Resource ID").WithDataType(typeof(string))
                        .IsMandatory(true);
                    break;
                case Common.Strings.SearchByOptionsGetResource.TagName:
                    Context.AddParameter("TagName").WithDisplayName("Tag Name").WithDataType(typeof(string))
                        .IsMandatory(true);
                    break;
                case Common.Strings.SearchByOptionsGetResource.TagNameAndValue:
                    Context.AddParameter("TagName").WithDisplayName("Tag Name").WithDataType(typeof(string))
                        .IsMandatory(true);
                    Context.AddParameter("TagValue").WithDisplayName("Tag Value").WithDataType(typeof(string))
                        .IsMandatory(true);
                    break;
                // Filters mode adds no parameter; the finalizer produces its Filters value as a
                // filter expression instead.
                case Common.Strings.SearchByOptionsGetResource.Filters:
                    break;
                default:
                    // Any text outside the four labels, including one changed since the activity
                    // was designed, throws here.
                    throw ExceptionFactory.InvalidOptionEx("Search By", searchBy);
            }
        }
    }
}
