using System.Collections.Generic;
using System.Dynamic;
using System.Linq;
using EnsureThat;
using Evmeto.IntegrationModule.Common.Extensions;
using Evmeto.ServiceDeskPlus.Exceptions;

namespace Evmeto.ServiceDeskPlus.Model
{
    /// <summary>
    /// Represents the response from an attempt to retrieve multiple requests.
    /// </summary>
    /// <seealso cref="Evmeto.ServiceDeskPlus.Api.ServiceDeskResponse" />
    internal sealed class GetResourceCollectionResponse : ServiceDeskResponse
    {
        /// <summary>
        /// Backs both Items and Count, so adding through Items is reflected in Count.
        /// </summary>
        private readonly List<ResourceObject> _items = new List<ResourceObject>();

        /// <summary>
        /// Initializes a new instance of the <see cref="GetResourceCollectionResponse" /> class.
        /// </summary>
        /// <param name="resourceType">Resource type</param>
        /// <param name="response">The response.</param>
        public GetResourceCollectionResponse(ResourceType resourceType, IDictionary<string, object> response)
            : base(response)
        {
            Ensure.That(resourceType).IsNotNull();

            // A failed response leaves the list empty and skips the shape check.
            if (!IsSuccess)
            {
                return;
            }

            // A successful list response must hold a sequence under the plural resource name; a
            // missing key or a non-sequence value raises an unexpected-response error.
            if (!response.TryGetValue(resourceType.PluralName, out object items)
                || (items as IEnumerable<object> is null))
            {
                throw ExceptionFactory.UnexpectedResponseException(resourceType);
            }

            // Only ExpandoObject elements become records; other elements, including null entries,
            // are silently dropped, so Count can be lower than the number of elements received.
            IEnumerable<ResourceObject> resourceObjects = ((IEnumerable<object>)items).OfType<ExpandoObject>()
                .Select(x => new ResourceObject(x));
            Items.AddRange(resourceObjects);

            // list_info tells whether rows are left beyond this page.
            HasMoreItems = response.TryGetValue("list_info", out object listInfo)
                && listInfo is IDictionary<string, object> info
                && info.TryGetValue("has_more_rows", out object more) && more is bool hasMore && hasMore;
        }

        /// <summary>
        /// Gets or sets a value indicating whether this instance has more items.
        /// </summary>
        /// <value>
        /// <c>true</c> if this instance has more items; otherwise, <c>false</c>.
        /// </value>
        public bool HasMoreItems { get; set; }

        /// <summary>
        /// The number of returned items
        /// </summary>
        public int Count => _items.Count;

        /// <summary>
        /// Gets or sets the sort field.
        /// </summary>
        /// <value>
        /// The sort field.
        /// </value>
        public string SortField { get; set; }

        /// <summary>
        /// Gets the items.
        /// </summary>
        /// <value>
        /// The items.
        /// </value>
        public IList<ResourceObject> Items => _items;
    }
}
