/*
 * Provides the design and query-building steps shared by commands that read SolarWinds data. At
 * design time, field handlers turn each field into outputs, filters and ordering inputs. At run
 * time, BuildQuery reads back the filters and the Record Limit, Order By and Descending inputs to
 * build a Query over the given tables.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Evmeto.IntegrationLibrary.SolarWinds.Data;
using Evmeto.IntegrationPack.SolarWinds.Command.FieldHandlers;
using Evmeto.IntegrationPack.SolarWinds.Context;

namespace Evmeto.IntegrationPack.SolarWinds.Command
{
    public abstract class QueryCmd : SolarWindsCmd
    {
        protected void DesignOutputsAndFilters(IDesignContext ctx, IEnumerable<FieldInfo> fields, bool forMonitor = false)
        {
            foreach (var field in fields)
            {
                var handler = CreateHandler(field);
                // Write-only fields get a filter but no output.
                if (!field.WriteOnly)
                    handler.DesignOutput(ctx);

                // Monitors skip the filter on the field a subclass marks as its date-time field.
                // The base class never marks one.
                if (forMonitor && IsMonitorDateTimeField(field))
                    continue;

                handler.DesignFilter(ctx);
            }

            // Added once after the loop, even when fields is empty.
            ctx.DesignOutput("Record Count").AsNumber();
        }

        protected virtual bool IsMonitorDateTimeField(FieldInfo field)
        {
            return false;
        }

        protected static void DesignOrderByInputs(IDesignContext ctx, IEnumerable<FieldInfo> fields,
            bool requiredLimit = false)
        {
            var recordLimit = ctx.DesignInput("Record Limit").AsInt32().WithDefaultValue(1000);
            // Defaults to 1000 and is optional unless requiredLimit is true.
            if (!requiredLimit)
                recordLimit.NotRequired();

            var fieldsList = fields
                .Where(f => CreateHandler(f).SupportsOrderBy)
                .Select(f => f.DisplayName)
                .ToList();

            // With no orderable field, neither Order By nor Descending is designed.
            if (fieldsList.Count == 0)
                return; // e.g. none of the fields support order by

            // Sorted so the list is alphabetical and its default, the first name, does not depend
            // on field order.
            fieldsList.Sort();
            ctx.DesignInput("Order By").AsString().WithListBrowser(fieldsList).WithDefaultValue(fieldsList.First()).NotRequired();

            // Will prefer to order descending by default.
            // E.g. if order by is Timestamp, will default to reverse chronological (most recent first) order
            ctx.DesignInput("Descending").AsBool().WithBoolBrowser().WithDefaultValue(true).NotRequired();
        }

        private static IFieldHandler CreateHandler(FieldInfo field)
        {
            return FieldHandlerFactory.Create(field);
        }

        protected static Query BuildQuery(IExecuteContext ctx, IList<FieldInfo> fields, string tables)
        {
            // Filters come from the activity filters matched against fields. The other three
            // values are the inputs that DesignOrderByInputs creates.
            var query = new Query(fields, tables)
            {
                Filters = FilterBuilder.BuildFilters(ctx.ActivityFilters, fields),
                OrderBy = ctx["Order By"].AsString(),
                Descending = ctx["Descending"].AsBoolean(),
                RecordLimit = ctx["Record Limit"].AsInt32(),
            };

            return query;
        }
    }
}
