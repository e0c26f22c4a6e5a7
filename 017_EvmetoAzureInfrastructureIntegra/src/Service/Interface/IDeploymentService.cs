/*
 * Lists, reads, runs and deletes deployments scoped by resource group.
 */
using System.Collections.Generic;
using Evmeto.Azure.Infrastructure.Integration.Data;

namespace Evmeto.Azure.Infrastructure.Integration.Service.Interface
{
    public interface IDeploymentService
    {
        /// <summary>
        /// Deletion takes a single id, while GetDeployment takes a resource group and a name.
        /// </summary>
        void DeleteDeployment(string id);
        /// <summary>
        /// The template and its parameters are passed as strings, not as parsed objects.
        /// </summary>
        IAzureDeployment DeployTemplate(string deploymentName, string resourceGroup, string template, string parameters);
        IEnumerable<IAzureDeployment> GetDeployments(string resourceGroup);
        IAzureDeployment GetDeployment(string resourceGroup, string name);
    }
}
