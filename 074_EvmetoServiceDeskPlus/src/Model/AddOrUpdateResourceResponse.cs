using System.Collections.Generic;
using Evmeto.ServiceDeskPlus.Exceptions;

namespace Evmeto.ServiceDeskPlus.Model
{
    /// <summary>
    /// Represents the response from an add or update operation.
    /// </summary>
    /// <seealso cref="Evmeto.ServiceDeskPlus.Api.ServiceDeskResponse" />
    internal sealed class AddOrUpdateResourceResponse : ServiceDeskResponse
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="AddOrUpdateResourceResponse" /> class.
        /// </summary>
        /// <param name="resourceType">Resource type</param>
        /// <param name="source">Response</param>
        public AddOrUpdateResourceResponse(ResourceType resourceType, IDictionary<string, object> source)
            : base(source)
        {
            // A failed response carries no item, so Item stays null and no shape check is done.
            if (!IsSuccess)
            {
                return;
            }

            // A successful response must hold an object under the singular resource name, such as
            // one record; a missing key or a non-object value is treated as an unexpected
            // response.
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
