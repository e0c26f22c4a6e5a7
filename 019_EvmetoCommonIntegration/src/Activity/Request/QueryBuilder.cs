/*
 * Abstract base for query builders: criteria passed to the constructor seed a private filter
 * collection, And appends more and returns the same builder for chaining, and subclasses produce
 * the query text.
 */
using System.Collections.Generic;
using Microsoft.SystemCenter.Orchestrator.Integration;

namespace Evmeto.Common.Integration.Activity.Request
{
    public abstract class QueryBuilder
    {
        public abstract string BuildQuery();
        private readonly FilterCollection _filters = new FilterCollection();

        protected QueryBuilder(IEnumerable<IFilterCriteria> filters)
        {
            _filters.AddRange(filters);
        }

        public QueryBuilder And(IFilterCriteria filter)
        {
            _filters.Add(filter);
            return this;
        }
    }
}
