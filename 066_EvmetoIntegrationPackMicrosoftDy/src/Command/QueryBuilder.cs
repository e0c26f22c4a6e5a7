/*
 * Turns activity inputs into a Query for one entity. The columns are the logical names of the
 * given attributes and the filters come from FilterBuilder. The optional Record Limit and Order By
 * inputs are applied only when present.
 */
using System.Collections.Generic;
using System.Linq;
using Evmeto.IntegrationLibrary.Microsoft.Dynamics.Service;
using Evmeto.IntegrationLibrary.Microsoft.Dynamics.Service.Data;
using Evmeto.IntegrationLibrary.Microsoft.Dynamics.Service.Metadata;
using Evmeto.IntegrationPack.Microsoft.Dynamics.Context;

namespace Evmeto.IntegrationPack.Microsoft.Dynamics.Command
{
    public class QueryBuilder
    {
        public static Query BuildQuery(IExecuteContext ctx, IEntityInfo entity, IList<IAttributeInfo> attributes)
        {
            var query = new Query(entity.LogicalName, attributes.Select(a => a.LogicalName).ToList());

            AddFilters(ctx, query, entity);
            AddRecordLimit(ctx, query);
            AddOrderBy(ctx, query, entity);

            return query;
        }

        private static void AddFilters(IExecuteContext ctx, Query query, IEntityInfo entity)
        {
            // Assigns the filter collection as a whole rather than adding to it.
            query.Filters = FilterBuilder.BuildFilters(ctx, entity);
        }

        private static void AddRecordLimit(IExecuteContext ctx, Query query)
        {
            if (ctx.ContainsInput("Record Limit"))
            {
                // Without this input the query keeps whatever limit its constructor sets.
                query.RecordLimit = ctx["Record Limit"].AsInt32();
            }
        }

        private static void AddOrderBy(IExecuteContext ctx, Query query, IEntityInfo entity)
        {
            if (ctx.ContainsInput("Order By"))
            {
                string attribute = ctx["Order By"].AsString();

                // Descending defaults to false when the input is absent, so Order By given alone
                // sorts ascending.
                bool orderByDescending = ctx.ContainsInput("Descending") &&
                                         ctx["Descending"].AsBoolean();

                // Order By holds a display name, which is mapped to the attribute's logical name
                // before the sort is added.
                var orderBy = new OrderBy(entity.GetAttrByDisplayName(attribute).LogicalName, orderByDescending);

                query.OrderBy.Add(orderBy);
            }
        }
    }
}
