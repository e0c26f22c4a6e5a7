/*
 * Performs VM-related ARM operations through the client and subscription from ServiceBase. These
 * are creating a dynamic public IP as a generic resource, deallocating a VM, deleting a VM with
 * chosen dependents, and listing compute SKUs by resource type. The create and deallocate calls
 * pass WaitUntil.Completed, so they block until the long-running operation finishes. Deletions go
 * one resource at a time through AzureService.ResourceService.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Azure;
using Azure.Core;
using Azure.ResourceManager;
using Azure.ResourceManager.Compute;
using Azure.ResourceManager.Resources;
using Evmeto.Azure.Infrastructure.Integration.Data;
using Evmeto.Azure.Infrastructure.Integration.Service.Interface;
using Evmeto.Azure.Infrastructure.Integration.Extensions;
using Newtonsoft.Json.Linq;

namespace Evmeto.Azure.Infrastructure.Integration.Service
{
    public partial class VmService : ServiceBase, IVmService
    {
        public VmService(ArmClient armClient, SubscriptionResource subscription, AzureService azureService)
            : base(armClient, subscription, azureService) { }

        public string CreateDynamicIpAddress(string name, string resourceGroupName)
        {
            // GetResourceGroup throws RequestFailedException when the group is missing; the
            // group's location becomes the IP's location.
            var group = Subscription.GetResourceGroup(resourceGroupName).Value;
            // The ID appends the provider path to the group ID, e.g. group
            // /subscriptions/s/resourceGroups/rg and name ip1 give
            // /subscriptions/s/resourceGroups/rg/providers/Microsoft.Network/publicIPAddresses/ip1.
            var id = new ResourceIdentifier(group.Id + "/providers/Microsoft.Network/publicIPAddresses/" + name);
            var data = new GenericResourceData(group.Data.Location)
            {
                Properties = BinaryData.FromString("{\"publicIPAllocationMethod\":\"Dynamic\"}")
            };
            return ArmClient.GetGenericResources().CreateOrUpdate(WaitUntil.Completed, id, data).Value.Id;
        }

        public void DeallocateVm(AzureResourceId vmId)
        {
            ArmClient.GetVirtualMachineResource(new ResourceIdentifier((string)vmId)).Deallocate(WaitUntil.Completed);
        }

        /// <summary>
        /// Reads the VM's disks and NICs (and the NICs' public IPs) before the VM goes, deletes the
        /// VM, then the chosen dependents: NICs before the public IPs they hold. A dependent that
        /// fails to delete gives a Failed result; the VM itself throws.
        /// </summary>
        public IList<DeleteResourceResult> DeleteVm(AzureResourceId vmId, DeleteVmInfo info)
        {
            // Properties are read before anything is deleted, because the VM's references to its
            // disks and NICs are gone once the VM is.
            var properties = GetProperties((string)vmId);
            // The OS disk ID comes first, then the data disks; a missing path yields no tokens, so
            // disks without a managedDisk id add nothing.
            var disks = properties.SelectTokens("storageProfile.osDisk.managedDisk.id")
                .Concat(properties.SelectTokens("storageProfile.dataDisks[*].managedDisk.id"))
                .Select(t => (string)t).ToList();
            var nics = properties.SelectTokens("networkProfile.networkInterfaces[*].id").Select(t => (string)t).ToList();
            // Costs one extra GET per NIC when public IPs are wanted; a failure here throws before
            // any deletion starts.
            var publicIps = info.DeletePublicIps
                ? nics.SelectMany(nic => GetProperties(nic).SelectTokens("ipConfigurations[*].properties.publicIPAddress.id"))
                    .Select(t => (string)t).ToList()
                : new List<string>();

            // The VM delete sits outside the try, so its failure propagates and no dependent is
            // touched.
            var results = new List<DeleteResourceResult> { AzureService.ResourceService.DeleteResource((string)vmId) };
            // The order is NICs, then public IPs, then disks. E.g. one NIC holding one IP, plus an
            // OS disk and two data disks, with all flags set, yields six results with the VM
            // first.
            var dependents = (info.DeleteNics ? nics : new List<string>()).Concat(publicIps)
                .Concat(info.DeleteDisks ? disks : new List<string>());
            foreach (var id in dependents)
            {
                try
                {
                    results.Add(AzureService.ResourceService.DeleteResource(id));
                }
                catch (Exception e)
                {
                    results.Add(new DeleteResourceResult(id) { DeleteStatus = DeleteResourceResult.Status.Failed, Error = e.Message });
                }
            }

            return results;
        }

        private JObject GetProperties(string resourceId)
        {
            var data = ArmClient.GetGenericResource(new ResourceIdentifier(resourceId)).Get().Value.Data;
            // Null properties give an empty object, so the token queries in DeleteVm return
            // nothing instead of failing.
            return data.Properties == null ? new JObject() : JObject.Parse(data.Properties.ToString());
        }

        public IEnumerable<IAzureComputeSku> GetComputeSkus(string resourceType)
        {
            return GetComputeSkus(resourceType, null);
        }

        public IEnumerable<IAzureComputeSku> GetComputeSkus(string resourceType, string location)
        {
            // A null or empty location means no server-side filter; otherwise the OData filter
            // reads like location eq 'westus'.
            var filter = location.IsNotNullOrEmpty() ? "location eq '" + location + "'" : null;
            // The resource type is matched case-insensitively on the client after the listing, and
            // ToList runs the query once.
            return Subscription.GetComputeResourceSkus(filter)
                .Where(s => string.Equals(s.ResourceType, resourceType, StringComparison.OrdinalIgnoreCase))
                .Select(s => new AzureComputeSku(s)).ToList();
        }
    }
}
