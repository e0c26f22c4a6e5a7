using Evmeto.Azure.Infrastructure.Integration.Data;
using Evmeto.Azure.Infrastructure.Integration.Service.Interface;
using Microsoft.Azure.Management.Fluent;

namespace Evmeto.Azure.Infrastructure.Integration.Service
{
    public class StorageAccountService : ServiceBase, IStorageAccountService
    {
        public StorageAccountService(IAzure azure, IAzureService azureService) : base(azure, azureService)
        {
        }

        /// <summary>
        /// Creates a storage account in an existing resource group and returns its resource id. The
        /// group is looked up first so the account is placed in the same region as its group.
        /// </summary>
        public string CreateStorageAccount(string name, string resourceGroup)
        {
            var rg = this.AzureService.ResourceService.GetResourceGroup(resourceGroup);

            // Get the instance of the created storage account.
            var myResourceCreated = Azure.StorageAccounts.Define(name)
                .WithRegion(rg.Location) 
                .WithExistingResourceGroup(resourceGroup)
                .Create();

            return myResourceCreated.Id;
        }
    }
}
