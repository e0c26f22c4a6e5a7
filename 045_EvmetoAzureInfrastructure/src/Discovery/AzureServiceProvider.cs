/*
 * Wraps an IAzureService behind the discovery-facing provider interface. It returns resource
 * group, location, tag and resource-type names, deployments, and sorted, de-duplicated options for
 * template parameter data sources. It also reads template JSON from a local folder. Every call
 * goes through the Service set by the base constructor, so the wrapped service can't be null here.
 */
using System.Collections.Generic;
using System.IO;
using System.Linq;
using Evmeto.Azure.Infrastructure.Exceptions;
using Evmeto.Azure.Infrastructure.Integration.Data;
using static Evmeto.Azure.Infrastructure.Integration.Data.Filter;
using Evmeto.Azure.Infrastructure.Integration.Service.Interface;
using Evmeto.IntegrationModule.Common.Extensions;

namespace Evmeto.Azure.Infrastructure.Discovery
{
    public class AzureServiceProvider : AzureServiceProviderBase, IAzureServiceProvider
    {
        public AzureServiceProvider(IAzureService service) : base(service)
        {
        }

        public IEnumerable<string> GetResourceGroups()
        {
            return Service.ResourceService.GetResourceGroups().Select(rg => rg.Name);
        }

        public IEnumerable<string> GetResourceGroups(string location)
        {
            return Service.ResourceService.GetResourceGroupsByLocation(location).Select(rg => rg.Name);
        }

        public IEnumerable<IAzureDeployment> GetDeployments(string resourceGroup)
        {
            return Service.DeploymentService.GetDeployments(resourceGroup);
        }

        public IAzureDeployment GetDeployment(string resourceGroup, string name)
        {
            return Service.DeploymentService.GetDeployment(resourceGroup, name);
        }

        public IEnumerable<string> GetLocations()
        {
            // The names are materialized and sorted with the default string comparer, so callers
            // get a stable alphabetical list.
            var names = Service.SubscriptionService.Locations.Select(l => l.Name).ToList();
            names.Sort();
            return names;
        }

        public IEnumerable<object> GetTemplateParameterOptions(AzureTemplateParameter.DatasourceInfo datasource)
        {
            // Starts empty, so a ServiceType that matches none of the three known service
            // interfaces yields an empty option list.
            IEnumerable<object> options = new List<object>();

            // ServiceType is compared for exact type equality, so only one branch can match and an
            // interface that derives from these types is not recognized.
            if (datasource.ServiceType == typeof(IResourceService))
            {
                options = datasource.GetData(Service.ResourceService);
            }

            if (datasource.ServiceType == typeof(ISubscriptionService))
            {
                options = datasource.GetData(Service.SubscriptionService);
            }

            if (datasource.ServiceType == typeof(IVmService))
            {
                options = datasource.GetData(Service.VmService);
            }

            return UniqueOptions(options);
        }

        /// <summary>
        /// Each option is cast to string by the foreach, so data sources must yield strings.
        /// Duplicates are dropped with a linear Contains check and the result is sorted. For
        /// example, {"b","a","b"} becomes {"a","b"}.
        /// </summary>
        private static IEnumerable<object> UniqueOptions(IEnumerable<object> options)
        {
            var unique = new List<string>();

            foreach (string option in options)
            {
                if (!unique.Contains(option))
                {
                    unique.Add(option);
                }
            }
            
            unique.Sort();

            return unique;
        }

        public IEnumerable<string> GetTagNames()
        {
            var names = Service.ResourceService.GetTags().Select(tag => tag.Name).ToList();
            names.Sort();
            return names;
        }

        public IEnumerable<string> GetResourceTypes()
        {
            // Each resource type is converted through its explicit string conversion; the result
            // is neither sorted nor de-duplicated.
            return Service.ResourceService.ResourceTypes.Select(rt => (string) rt);
        }

        public string GetTemplateJson(string templateFolder, string templateFileName)
        {
            // Both null and empty arguments raise ArgumentNullException.
            if (templateFolder.IsNullOrEmpty())
            {
                throw new System.ArgumentNullException("templateFolder");
            }

            if (templateFileName.IsNullOrEmpty())
            {
                throw new System.ArgumentNullException("templateFileName");
            }

            // Only the folder's existence is checked here, so a missing file surfaces as the
            // FileNotFoundException from File.ReadAllText.
            if (!Directory.Exists(templateFolder))
            {
                throw ExceptionFactory.InvalidFolderEx(templateFolder);
            }
            
            return File.ReadAllText(Path.Combine(templateFolder, templateFileName));
        }
    }
}
