/*
 * Derives a polling query from a base query by copying its entity, attributes, filters, ordering
 * and limits, then adding a time-window filter on the record timestamp. The base query's filter
 * list is copied into a new list, so repeated calls never pile window filters onto it.
 */
using System;
using System.Collections.Generic;
using Evmeto.IntegrationLibrary.Microsoft.Dynamics.Service.Data;
using Evmeto.IntegrationLibrary.Microsoft.Dynamics.Service.Metadata;


namespace Evmeto.IntegrationPack.Microsoft.Dynamics.Command
{
    public class MonitorRecordQueryBuilder
    {
        public static Query Build(Query query, IEntityInfo entity, DateTime startTime, DateTime endTime, bool monitorNew, bool monitorUpdated)
        {
            var timestampFilterAttr = GetTimestampFilterAttr(entity, monitorNew, monitorUpdated);

            // The window is half-open, with the start inclusive and the end exclusive. A record
            // stamped exactly at endTime is left for a later query, whose start is never after
            // this end.
            var monitorStartFilter = new Filter(timestampFilterAttr.LogicalName, Filter.Operator.GreaterThanEq, startTime);
            var monitorEndFilter = new Filter(timestampFilterAttr.LogicalName, Filter.Operator.LessThan, endTime);

            var monitorQuery = new Query(query.Entity, query.Attributes)
            {
                Filters = new List<Filter>(query.Filters) { monitorStartFilter, monitorEndFilter },
                OrderBy = query.OrderBy,
                MaxRecordsPerPage = query.MaxRecordsPerPage,
                RecordLimit = query.RecordLimit
            };

            return monitorQuery;
        }

        private static IAttributeInfo GetTimestampFilterAttr(IEntityInfo entity, bool monitorNew, bool monitorUpdated)
        {
            IAttributeInfo filterAttr = null;

            // When both flags are set, modifiedon is used alone. An entity lacking the chosen
            // attribute raises an error naming the entity.
            if (monitorUpdated)
            {
                filterAttr = entity.GetAttr("modifiedon");
            }
            else if (monitorNew)
            {
                filterAttr = entity.GetAttr("createdon");
            }
            else
            {
                throw ExceptionFactory.MonitorNewOrUpdatedNotSpecified();
            }

            if (filterAttr == null)
            {
                throw ExceptionFactory.NoTimestampAttrForEntity(entity.LogicalName);
            }

            return filterAttr;
        }
    }
}
