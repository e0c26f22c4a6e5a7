/*
 * Contract for creating a storage account in a named resource group and returning its ID.
 */
namespace Evmeto.Azure.Infrastructure.Integration.Service.Interface
{
    public interface IStorageAccountService
    {
        string CreateStorageAccount(string name, string resourceGroup);
    }
}
