/*
 * Gives blocking, page-at-a-time access to the subscription's resource provider list by running
 * the SDK's asynchronous list calls through its Synchronize helper.
 */
using Evmeto.Azure.Infrastructure.Integration.Data;
using Microsoft.Azure.Management.ResourceManager.Fluent;
using Microsoft.Azure.Management.ResourceManager.Fluent.Core;
using Microsoft.Azure.Management.ResourceManager.Fluent.Models;
using Microsoft.Rest.Azure;
using SdkExtensions = Microsoft.Azure.Management.ResourceManager.Fluent.Core.Extensions;

namespace Evmeto.Azure.Infrastructure.Integration.Extensions
{
    public static class ResourcesProvidersExtensions
    {
        private static IPage<ProviderInner> GetFirstPage(this IProvidersOperations ops)
        {
            return SdkExtensions.Synchronize(() => ops.ListAsync());
        }

        /// <summary>
        /// Pass the NextPageLink of the previous page; on the last page that link is null, so
        /// paging stops there.
        /// </summary>
        private static IPage<ProviderInner> GetNextPage(this IProvidersOperations ops, string link)
        {
            return SdkExtensions.Synchronize(() => ops.ListNextAsync(link));
        }
    }
}
