/*
 * Runs ARM deployment operations for one subscription, using the ArmClient and subscription kept
 * by ServiceBase, and wraps the results as AzureDeployment. Calls scoped to a resource group first
 * look up the named group. Deletion instead addresses the deployment by its full resource id.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text.Json;
using Azure.ResourceManager.Resources;
using Azure.ResourceManager.Resources.Models;
using Evmeto.Azure.Infrastructure.Integration.Data;
using Evmeto.Azure.Infrastructure.Integration.Exceptions;
using Evmeto.Azure.Infrastructure.Integration.Extensions;
using Evmeto.Azure.Infrastructure.Integration.Service.Interface;
using Newtonsoft.Json;
using Azure.Identity;

namespace Evmeto.Azure.Infrastructure.Integration.Service
{
    public class DeploymentService : ServiceBase, IDeploymentService
    {
        #region Constructors

        public DeploymentService(global::Azure.ResourceManager.ArmClient armClient, SubscriptionResource subscription, IAzureService azureService) : base(armClient, subscription, azureService)
        {
        }
        #endregion //Constructors

        public IAzureDeployment DeployTemplate(string deploymentName, string resourceGroup, string template, string parameters)
        {
            var deployments = Subscription.GetResourceGroup(resourceGroup).Value.GetArmDeployments();
            // Incremental mode leaves untouched any resources in the group that the template
            // omits, and the call blocks until the deployment finishes. The template and
            // parameters are JSON text passed on unchanged.
            var results = deployments.CreateOrUpdate(global::Azure.WaitUntil.Completed, deploymentName, new ArmDeploymentContent(new ArmDeploymentProperties(ArmDeploymentMode.Incremental){Template = BinaryData.FromString(template), Parameters = BinaryData.FromString(parameters)}));
            return new AzureDeployment(results.Value);
        }

        public IEnumerable<IAzureDeployment> GetDeployments(string resourceGroup)
        {
            // Select is deferred, so the deployment list is fetched when the result is enumerated,
            // and fetched again on each enumeration.
            return Subscription.GetResourceGroup(resourceGroup).Value.GetArmDeployments().Select(d =>
            {
                return new AzureDeployment(d);
            });
        }

        public IAzureDeployment GetDeployment(string resourceGroup, string name)
        {
            // Scans the listing for a name match that ignores case, so "Web" finds "web"; if
            // nothing matches, null is returned.
            var deployment = Subscription.GetResourceGroup(resourceGroup).Value.GetArmDeployments().FirstOrDefault(d =>
                    d.Data.Name.Equals(name, StringComparison.OrdinalIgnoreCase));

            return deployment == null ? null : new AzureDeployment(deployment);
        }

        public void DeleteDeployment(string id)
        {
            // id must be a full resource id string, which is parsed here.
            var identifier = new global::Azure.Core.ResourceIdentifier(id);
            ArmClient.GetArmDeploymentResource(identifier).Delete(global::Azure.WaitUntil.Completed);
        }
    }
}
