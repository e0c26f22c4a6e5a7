/*
 * Builds descriptions of where a template parameter's selectable values come from. Each one names
 * the service interface and method to call, the named string arguments it takes, the item type it
 * returns, and the item property ("Name") used as each value. The resource-name and compute-SKU
 * sources also pass the given resource type to FilterBy under the "resourceType" argument. The
 * location source takes no arguments.
 */
using System;
using System.Collections.Generic;
using Evmeto.Azure.Infrastructure.Integration.Service.Interface;

namespace Evmeto.Azure.Infrastructure.Integration.Data
{
    public class DatasourceInfoFactory
    {
        public static AzureTemplateParameter.DatasourceInfo CreateResourceNameDatasource(string resourceType)
        {
            var info = new AzureTemplateParameter.DatasourceInfo(
                typeof(IResourceService),
                "GetResources",
                new List<AzureTemplateParameter.DatasourceInfo.Parameter>
                {
                    new AzureTemplateParameter.DatasourceInfo.Parameter {Name = "resourceGroup", Type = typeof(string)},
                    new AzureTemplateParameter.DatasourceInfo.Parameter {Name = "resourceType", Type = typeof(string)},
                    new AzureTemplateParameter.DatasourceInfo.Parameter {Name = "location", Type = typeof(string)}
                },
                typeof(IAzureResource),
                "Name"
            );

            info.FilterBy("resourceType", resourceType);
            return info;
        }

        public static AzureTemplateParameter.DatasourceInfo CreateLocationNameDatasource()
        {
            var info = new AzureTemplateParameter.DatasourceInfo(
                typeof(ISubscriptionService),
                "GetLocations",
                new List<AzureTemplateParameter.DatasourceInfo.Parameter>(),
                typeof(IAzureLocation),
                "Name"
            );
            return info;
        }

        public static AzureTemplateParameter.DatasourceInfo CreateComputeSkuDatasource(string resourceType)
        {
            var info = new AzureTemplateParameter.DatasourceInfo(
                typeof(IVmService),
                "GetComputeSkus",
                new List<AzureTemplateParameter.DatasourceInfo.Parameter>
                {
                    new AzureTemplateParameter.DatasourceInfo.Parameter {Name = "resourceType", Type = typeof(string)},
                    new AzureTemplateParameter.DatasourceInfo.Parameter {Name = "location", Type = typeof(string)}
                },
                typeof(IAzureComputeSku),
                "Name"
            );
            
            info.FilterBy("resourceType", resourceType);
            return info;
        }
    }
}
