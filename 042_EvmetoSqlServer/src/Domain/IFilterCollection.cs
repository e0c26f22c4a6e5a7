using Evmeto.IntegrationModule.Common;
using System.Collections.Generic;

namespace Evmeto.SqlServer.Domain
{
    /// <summary>
    /// Represent a collection of filtering expressions.
    /// Filtering expressions performed on the every object in previous result set for every expression in collection
    /// </summary>
    public interface IFilterCollection
    {
        /// <summary>
        /// add a filtering expression to the collection
        /// </summary>
        /// <param name="item">
        /// </param>
        void Add(FilterDescriptor item);

        /// <summary>
        /// add filtering expressions
        /// </summary>
        /// <param name="items">
        /// </param>
        void AddRange(IEnumerable<FilterDescriptor> items);

        /// <summary>
        /// Begins adding a new filter.
        /// </summary>
        /// <param name="name">
        /// name of filter
        /// </param>
        /// <returns>
        /// Another fluent API builder to configure the filter operator and value.
        /// </returns>
        IFilterBuilder Add(string name);
    }
}
