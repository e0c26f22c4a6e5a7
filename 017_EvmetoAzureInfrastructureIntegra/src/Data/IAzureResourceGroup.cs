/*
 * Read-only view of one resource group: ID, location, name, provisioning state and tags.
 */
using System.Collections.Generic;

namespace Evmeto.Azure.Infrastructure.Integration.Data
{
    /// <summary>
    /// Basic Azure Resource Group interface
    /// </summary>
    public interface IAzureResourceGroup
    {
        string ResourceGroupId { get; }
        string Location { get; }
        string Name { get; }
        string ProvisioningState { get; }
        /// <summary>
        /// Same dictionary shape as IAzureResource.Tags.
        /// </summary>
        IDictionary<string, string> Tags { get; }
    }
}
