/*
 * Records the outcome of deleting one resource, deriving its name and type from the required
 * resource id.
 */
using System;
using Evmeto.Azure.Infrastructure.Integration.Data;
using Evmeto.Azure.Infrastructure.Integration.Extensions;

namespace Evmeto.Azure.Infrastructure.Integration.Data
{
    public class DeleteResourceResult
    {
        public enum Status
        {
            Unknown,
            Success,
            Failed
        }

        public DeleteResourceResult(string id)
        {
            if (id.IsNullOrEmpty())
            {
                throw new ArgumentNullException(nameof(id));
            }

            // The string is converted to AzureResourceId implicitly.
            ResourceId = id;
        }

        public AzureResourceId ResourceId { get; }

        public string ResourceName => ResourceId.ResourceName;

        public AzureResourceType ResourceType => ResourceId.ResourceType;

        /// <summary>
        /// Unknown until set, since it is the enum's first member and so its default.
        /// </summary>
        public Status DeleteStatus { get; set; }

        public string Error { get; set; }

        public string ApiVersion { get; set; }
    }
}
