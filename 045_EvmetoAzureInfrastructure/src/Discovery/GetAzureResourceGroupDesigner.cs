/*
 * Designs Get-AzureKaResourceGroup with Search By as an optional choice. Connection is always
 * added. The mode's parameters follow only when a choice exists. The AzureResourceGroupInfo
 * outputs are published in every case, because they do not depend on the mode. Leaving Search By
 * empty is a valid design, which the finalizer maps to the Default get-all set.
 */
using System.Collections.Generic;
using Evmeto.Azure.Infrastructure.Common.AzureObject;
using Evmeto.Azure.Infrastructure.Exceptions;
using Evmeto.Azure.Infrastructure.Extensions;
using Evmeto.Azure.Infrastructure.Integration.Extensions;
using Evmeto.IntegrationModule.Discovery;

namespace Evmeto.Azure.Infrastructure.Discovery
{
    public class GetAzureResourceGroupDesigner : AzureActivityDesigner
    {
        private static readonly IEnumerable<string> SearchByOptions = Common.Strings.SearchByOptionsGetResourceGroup.List;

        public GetAzureResourceGroupDesigner(IDesignContext context, IAzureServiceProvider provider) 
            : base(context, provider)
        {
        }

        public override void DesignActivity()
        {
            // Search By
            var searchBy = DesignSearchBy();

            // Parameters
            DesignParams(searchBy);

            // Outputs
            DesignDynamicOutputs(AzureResourceGroupInfo.Fields);
        }

        private string DesignSearchBy()
        {
            // Search By
            string searchBy = Context.GetSelection("Search By");
            // The discovery is added on each pass, carrying the current selection as its value,
            // and IsOptional lets the activity stay valid with no selection.
            Context.AddDiscovery("Search By").WithValues(SearchByOptions)
                .WithValue(searchBy).IsOptional(true);
            return searchBy;
        }

        private void DesignParams(string searchBy)
        {
            Context.AddParameter("Connection").WithDataType(typeof(System.Collections.Hashtable)).IsMandatory(true);

            // The early return follows Connection, so an empty choice leaves a design with
            // Connection as its only parameter.
            if (searchBy.IsNullOrEmpty()) return;

            switch (searchBy)
            {
                case Common.Strings.SearchByOptionsGetResourceGroup.Name:
                    // The parameter is named "Name" and shown as "Group Name"; the finalizer maps
                    // it by "Name".
                    Context.AddParameter("Name").WithDisplayName("Group Name").WithDataType(typeof(string))
                        .IsMandatory(true);
                    break;
                case Common.Strings.SearchByOptionsGetResourceGroup.TagName:
                    Context.AddParameter("TagName").WithDisplayName("Tag Name").WithDataType(typeof(string))
                        .IsMandatory(true);
                    break;
                case Common.Strings.SearchByOptionsGetResourceGroup.TagNameAndValue:
                    Context.AddParameter("TagName").WithDisplayName("Tag Name").WithDataType(typeof(string))
                        .IsMandatory(true);
                    Context.AddParameter("TagValue").WithDisplayName("Tag Value").WithDataType(typeof(string))
                        .IsMandatory(true);
                    break;
                default:
                    // Any text outside the three labels throws here.
                    throw ExceptionFactory.InvalidOptionEx("Search By", searchBy);
            }
        }
    }
}
