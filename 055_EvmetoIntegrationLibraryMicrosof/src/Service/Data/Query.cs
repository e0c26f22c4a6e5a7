/*
 * Describes a retrieval from one entity: its columns, filter conditions, sort order, and either a
 * record cap or a page size. The implicit conversion turns this into a QueryExpression. Each
 * conversion builds a fresh expression from the current property values, so settings changed after
 * construction apply to the next conversion.
 */
using Evmeto.IntegrationLibrary.Microsoft.Dynamics.Extensions;
using Microsoft.Xrm.Sdk.Query;
using System;
using System.Collections.Generic;
using System.Linq;

namespace Evmeto.IntegrationLibrary.Microsoft.Dynamics.Service.Data
{
    public class Query
    {
		/// <summary>
		/// Page size set by the constructor; callers may override it or set it to null.
		/// </summary>
		private const int MaxRecordsPerPageDefault = 2000;

		public string Entity { get; }
        public IList<string> Attributes { get; }
        public IList<Filter> Filters { get; set; }
        public IList<OrderBy> OrderBy { get; set; }
        /// <summary>
        /// When set, it becomes TopCount and no paging is added, so MaxRecordsPerPage is then
        /// ignored.
        /// </summary>
        public int? RecordLimit { get; set; }
        public int? MaxRecordsPerPage { get; set; }

        public Query(string entity, string attribute)
            : this(entity, new List<string> { attribute }) { }

        public Query(string entity, IList<string> attributes)
        {
            if (entity.IsNullOrEmpty())
                throw new ArgumentNullException("entity");
            if (attributes == null)
                throw new ArgumentNullException("attributes");

            Entity = entity;
            // The caller's list is kept as is, so later edits to it change the columns of the next
            // conversion.
            Attributes = attributes;
            Filters = new List<Filter>();
            OrderBy = new List<OrderBy>();
			MaxRecordsPerPage = MaxRecordsPerPageDefault;
        }

        private QueryExpression BuildQueryExpression()
        {
            var qe = new QueryExpression(Entity);

            AddColumns(qe);
            AddFilters(qe);
            AddOrderBy(qe);

            // Example: RecordLimit 50 gives TopCount 50 and no PageInfo; with RecordLimit null the
            // query asks for page 1 of 2000 records under the default page size.
            if (RecordLimit.HasValue)
            {
                qe.TopCount = RecordLimit;
            }
            else
            {
                AddPaging(qe);
            }

            return qe;
        }

        private void AddPaging(QueryExpression qe)
        {
            // Always starts at the first page with no paging cookie.
            var paging = new PagingInfo()
            {
                PageNumber = 1,
                PagingCookie = null
            };

            // If MaxRecordsPerPage was set to null, Count keeps the PagingInfo default.
            if (MaxRecordsPerPage.HasValue)
            {
                paging.Count = MaxRecordsPerPage.Value;
            }

            qe.PageInfo = paging;
        }

        private void AddFilters(QueryExpression qe)
        {
            // Every filter goes into the top-level criteria, so all of them combine under that one
            // logical operator.
            foreach (var filter in Filters)
            {
                qe.Criteria.AddCondition(filter);
            }
        }

        private void AddColumns(QueryExpression qe)
        {
            qe.ColumnSet.AddColumns(Attributes.ToArray());
        }

        private void AddOrderBy(QueryExpression qe)
        {
            // Orders are added in list order, so the first entry is the primary sort key.
            foreach (var order in OrderBy)
            {
                qe.AddOrder(order.Attribute, order.Descending ? OrderType.Descending : OrderType.Ascending);
            }
        }

        public static implicit operator QueryExpression(Query q)
        {
            return q.BuildQueryExpression();
        }
    }

    /// <summary>
    /// One sort key: an attribute name and its direction, read by Query when it builds the
    /// expression.
    /// </summary>
    public class OrderBy
    {
        public OrderBy(string attr, bool descending)
        {
            Attribute = attr;
            Descending = descending;
        }

        public string Attribute { get; set; }
        public bool Descending { get; set; }
    }
}
