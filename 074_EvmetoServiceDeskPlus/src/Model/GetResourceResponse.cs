using System.Collections.Generic;
using EnsureThat;
using Evmeto.ServiceDeskPlus.Exceptions;

namespace Evmeto.ServiceDeskPlus.Model
{
    /// <summary>
    /// Represents the response from an attempt to retrieve a single request
    /// </summary>
    /// <seealso cref="Evmeto.ServiceDeskPlus.Api.ServiceDeskResponse" />
    internal sealed class GetResourceResponse : ServiceDeskResponse
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="GetResourceResponse" /> class.
        /// </summary>
        /// <param name="resourceType">Resource type</param>
        /// <param name="source">The response.</param>
        public GetResourceResponse(ResourceType resourceType, IDictionary<string, object> source)
            : base(source)
        {
            // Checked before the success test, so a null resource type throws even for failed
            // responses.
            Ensure.That(resourceType).IsNotNull();

            if (!IsSuccess)
            {
                return;
            }

            // A successful single-record response must hold an object under the singular resource
            // name; otherwise it is rejected as unexpected.
            if (!source.TryGetValue(resourceType.SingularName, out object item)
                || (item as IDictionary<string, object> is null))
            {
                throw ExceptionFactory.UnexpectedResponseException(resourceType);
            }

            Item = new ResourceObject(item as IDictionary<string, object>);
        }

        /// <summary>
        /// Gets the request.
        /// </summary>
        /// <value>
        /// The request.
        /// </value>
        public ResourceObject Item { get; set; }
    }
}
