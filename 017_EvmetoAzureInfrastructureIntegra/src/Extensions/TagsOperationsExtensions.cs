/*
 * Provides blocking wrappers over the subscription's tag operations. Two private helpers page
 * through the tag names, and two public ones create a tag name or add a value to one. Each runs
 * the SDK's asynchronous call through Synchronize.
 */
using Evmeto.Azure.Infrastructure.Integration.Data;
using Microsoft.Azure.Management.ResourceManager.Fluent;
using Microsoft.Azure.Management.ResourceManager.Fluent.Core;
using Microsoft.Azure.Management.ResourceManager.Fluent.Models;
using Microsoft.Rest.Azure;
using SdkExtensions = Microsoft.Azure.Management.ResourceManager.Fluent.Core.Extensions;

namespace Evmeto.Azure.Infrastructure.Integration.Extensions
{
    public static class TagsOperationsExtensions
    {
        private static IPage<TagDetailsInner> GetFirstPage(this ITagsOperations ops)
        {
            return SdkExtensions.Synchronize(() => ops.ListAsync());
        }


        /// <summary>
        /// Takes the NextPageLink from the page returned by GetFirstPage or by an earlier call.
        /// </summary>
        private static IPage<TagDetailsInner> GetNextPage(this ITagsOperations ops, string link)
        {
            return SdkExtensions.Synchronize(() => ops.ListNextAsync(link));
        }

        public static void CreateOrUpdateValue(this ITagsOperations ops, string tagName, string tagValue) 
        {
            // The created tag value returned by the service is discarded.
            SdkExtensions.Synchronize(() => ops.CreateOrUpdateValueAsync(tagName, tagValue));
        }

        public static void CreateOrUpdate(this ITagsOperations ops, string tagName)
        {
            // Creates only the tag name, with no values; the returned details are discarded.
            SdkExtensions.Synchronize(() => ops.CreateOrUpdateAsync(tagName));
        }


    }
}
