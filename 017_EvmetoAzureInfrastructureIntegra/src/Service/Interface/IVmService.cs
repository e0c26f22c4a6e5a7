using Evmeto.Azure.Infrastructure.Integration.Data;
using System.Collections.Generic;

namespace Evmeto.Azure.Infrastructure.Integration.Service.Interface
{
    public interface IVmService
    {
        IAzureService AzureService { get; }
        
        /// <summary>
        /// Creates a dynamic IP address
        /// </summary>
        string CreateDynamicIpAddress(string name, string resourceGroupName);

        /// <summary>
        /// Deallocates a VM
        /// </summary>
        void DeallocateVm(AzureResourceId vmId);

        /// <summary>
        /// Deletes a VM, and optionally its dependent resources
        /// </summary>
        IList<DeleteResourceResult> DeleteVm(AzureResourceId vmId, DeleteVmInfo info);
        IEnumerable<IAzureComputeSku> GetComputeSkus(string resourceType);
        /// <summary>
        /// The location overload narrows the SKUs to one region.
        /// </summary>
        IEnumerable<IAzureComputeSku> GetComputeSkus(string resourceType, string location);
    }
}
