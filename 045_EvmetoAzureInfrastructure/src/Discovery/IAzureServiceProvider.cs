using System.Collections.Generic;
using Evmeto.Azure.Infrastructure.Integration.Data;

namespace Evmeto.Azure.Infrastructure.Discovery
{
    /// <summary>
    /// Supplies the lookup values used for discovery: resource groups, locations, deployments, tag
    /// names, resource types and template content. Implementations query the subscription.
    /// </summary>
    public interface IAzureServiceProvider
    {
        /// <summary>
        /// Gets the resource groups.
        /// </summary>
        /// <returns>The resource groups.</returns>
        IEnumerable<string> GetResourceGroups();

        /// <summary>
        /// Gets the resource groups.
        /// </summary>
        /// <param name="location">The location.</param>
        /// <returns>The resource groups.</returns>
        IEnumerable<string> GetResourceGroups(string location);

        /// <summary>
        /// Gets the deployments.
        /// </summary>
        /// <param name="resourceGroup">The resource group.</param>
        /// <returns>The deployments.</returns>
        IEnumerable<IAzureDeployment> GetDeployments(string resourceGroup);

        /// <summary>
        /// Gets the deployment.
        /// </summary>
        /// <param name="resourceGroup">The resource group.</param>
        /// <param name="name">The name.</param>
        /// <returns>The deployment.</returns>
        IAzureDeployment GetDeployment(string resourceGroup, string name);

        /// <summary>
        /// Gets the locations.
        /// </summary>
        /// <returns>The locations.</returns>
        IEnumerable<string> GetLocations();

        /// <summary>
        /// Gets the template parameter options.
        /// </summary>
        /// <param name="parameter">The parameter.</param>
        IEnumerable<object> GetTemplateParameterOptions(
            AzureTemplateParameter.DatasourceInfo parameter);

        /// <summary>
        /// Gets the tags.
        /// </summary>
        /// <returns>The tag list.</returns>
        IEnumerable<string> GetTagNames();

        /// <summary>
        /// Gets the known resource types.
        /// </summary>
        /// <returns>The resource type list.</returns>
        IEnumerable<string> GetResourceTypes();

        /// <summary>
        /// Gets the template JSON.
        /// </summary>
        /// <param name="templateFolder">The template folder.</param>
        /// <param name="templateFileName">Name of the template file.</param>
        /// <returns>The template JSON.</returns>
        string GetTemplateJson(string templateFolder, string templateFileName);
    }
}
