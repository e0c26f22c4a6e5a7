using Azure;
using Azure.Core;
using Azure.ResourceManager;
using Azure.ResourceManager.Resources;
using Azure.ResourceManager.Resources.Models;
using Evmeto.Azure.Infrastructure.Integration.Data;
using Evmeto.Azure.Infrastructure.Integration.Service.Interface;

namespace Evmeto.Azure.Infrastructure.Integration.Service
{
    public class StorageAccountService : ServiceBase, IStorageAccountService
    {
        public StorageAccountService(ArmClient armClient, SubscriptionResource subscription, IAzureService azureService) : base(armClient, subscription, azureService)
        {
        }

        /// <summary>
        /// Creates a storage account in an existing resource group and returns its resource id. The
        /// group is looked up first so the account is placed in the same region as its group.
        /// </summary>
        public string CreateStorageAccount(string name, string resourceGroup)
        {
            var rg = this.AzureService.ResourceService.GetResourceGroup(resourceGroup);

            // Get the instance of the created storage account: general-purpose v2 with read-access
            // geo-redundant storage, the kind and SKU the Azure CLI gives a new account by default.
            var myResourceCreated = ArmClient.GetGenericResources().CreateOrUpdate(WaitUntil.Completed,
                new ResourceIdentifier(rg.ResourceGroupId + "/providers/Microsoft.Storage/storageAccounts/" + name),
                new GenericResourceData(rg.Location) { Kind = "StorageV2", Sku = new ResourcesSku { Name = "Standard_RAGRS" } }).Value;

            return myResourceCreated.Id;
        }
    }
}
