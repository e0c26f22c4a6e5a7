/*
 * Turns the designed record-reading activity into a command call by choosing one of four parameter
 * sets from the Search By property. Each finalize method parses the table name, builds a fields
 * expression for it and derives ActualValues from Output Display Values. The Filters path also
 * builds a filter expression through a formatter created from the discovered table. A table must
 * be set, or finalizing throws before any set is chosen.
 */
using System.Collections.Generic;
using System.Linq;
using Evmeto.IntegrationLibrary.ServiceNow.Data;
using Evmeto.IntegrationLibrary.ServiceNow.Domain;
using Evmeto.IntegrationModule.Common.Extensions;
using Evmeto.IntegrationModule.Discovery;
using Evmeto.ServiceNow.Domain;
using Evmeto.ServiceNow.Extensions;

namespace Evmeto.ServiceNow.Discovery
{
    public class GetRecordActivityFinalizer : ServiceNowFinalizerBase
    {
        public GetRecordActivityFinalizer(IServiceNowExplorer serviceNow) : base(serviceNow)
        {
        }

        public override void FinalizeActivity(IFinalizeContext context)
        {
            string tableName = context.Properties.GetValueOrDefault("Table Name");
            if (tableName.IsNullOrEmpty())
                throw ExceptionFactory.EmptyTableNameException();

            // Search By falls back to Filters when unset, matching the designer's default.
            string searchMethod = context.Properties.GetValueOrDefault("Search By") ?? "Filters";

            switch (searchMethod)
            {
                // Filters mode is used only when at least one filter has a value; with none set,
                // control reaches default and the unfiltered Default set is used, as it is for
                // None and any unknown mode.
                case "Filters" when context.ListFiltersThatAreSet().Any():
                    FinalizeFiltersParams(context, tableName);
                    break;

                case "Query":
                    FinalizeQueryParams(context, tableName);
                    break;

                case "Sys ID":
                    FinalizeSysIdParams(context, tableName);
                    break;

                default:
                    FinalizeDefaultParams(context, tableName);
                    break;
            }
        }

        private void FinalizeFiltersParams(IFinalizeContext context, string tableName)
        {
            // The parsed name feeds TableName and the fields expression, while the formatter below
            // gets its table description from the raw picker value.
            var serviceNowTableName = ServiceNowUtils.ParseTableName(tableName);
            var fieldsExpression = GetFieldsExpression(serviceNowTableName);

            // ActualValues is true only when TryGetBoolValue returns true and its out value is
            // false: "False" gives true && !false = true, while "True" or a failed lookup gives
            // false.
            var outputDisplayValues = context.Properties.TryGetBoolValue("Output Display Values", out bool value);

            // The chain is kept in startBranch so the filter and fields parameters can be added
            // after the formatter is built.
            var startBranch = context.UseParameterSet("Filters")
                .SetParameter("Connection").ToParameter("Connection")
                .SetParameter("TableName").ToConstantValue(serviceNowTableName)
                .SetParameter("Ascending").ToParameter("Ascending")
                .SetParameter("OrderBy").ToParameter("Order By")
                .SetParameter("Limit").ToParameter("Record Limit")
                .SetParameter("Offset").ToParameter("Record Offset")
                .SetParameter("ActualValues").ToConstantValue(outputDisplayValues && !value);

            // The formatter receives the table description from DiscoverTable and is passed to
            // ToFilterExpression, which builds the Filters parameter.
            var formatter = new FilterValueFormatter(DiscoverTable(tableName));
            startBranch.SetParameter("Filters").ToFilterExpression(formatter);
            startBranch.SetParameter("Fields").ToConstantValue(fieldsExpression);

        }

        /// <summary>
        /// Query set: the same paging, ordering, ActualValues and Fields as the Filters path, with
        /// the Query input instead of a filter expression.
        /// </summary>
        private void FinalizeQueryParams(IFinalizeContext context, string tableName)
        {
            var serviceNowTableName = ServiceNowUtils.ParseTableName(tableName);
            var fieldsExpression = GetFieldsExpression(serviceNowTableName);

            var outputDisplayValues = context.Properties.TryGetBoolValue("Output Display Values", out bool value);

            context.UseParameterSet("Query")
                .SetParameter("Connection").ToParameter("Connection")
                .SetParameter("TableName").ToConstantValue(serviceNowTableName)
                .SetParameter("Ascending").ToParameter("Ascending")
                .SetParameter("OrderBy").ToParameter("Order By")
                .SetParameter("Limit").ToParameter("Record Limit")
                .SetParameter("Offset").ToParameter("Record Offset")
                .SetParameter("ActualValues").ToConstantValue(outputDisplayValues && !value)
                .SetParameter("Query").ToParameter("Query")
                .SetParameter("Fields").ToConstantValue(fieldsExpression);
        }

        /// <summary>
        /// Default set: no query or filters, just paging, ordering, ActualValues and Fields.
        /// </summary>
        private void FinalizeDefaultParams(IFinalizeContext context, string tableName)
        {
            var serviceNowTableName = ServiceNowUtils.ParseTableName(tableName);
            var fieldsExpression = GetFieldsExpression(serviceNowTableName);

            var outputDisplayValues = context.Properties.TryGetBoolValue("Output Display Values", out bool value);

            context.UseParameterSet("Default")
                    .SetParameter("Connection").ToParameter("Connection")
                    .SetParameter("TableName").ToConstantValue(serviceNowTableName)
                    .SetParameter("Ascending").ToParameter("Ascending")
                    .SetParameter("OrderBy").ToParameter("Order By")
                    .SetParameter("Limit").ToParameter("Record Limit")
                    .SetParameter("Offset").ToParameter("Record Offset")
                    .SetParameter("ActualValues").ToConstantValue(outputDisplayValues && !value)
                    .SetParameter("Fields").ToConstantValue(fieldsExpression);
        }

        /// <summary>
        /// SysID set: connection, table, the sys id, ActualValues and Fields; the designer declares
        /// no paging or ordering for this mode, so none is mapped.
        /// </summary>
        private void FinalizeSysIdParams(IFinalizeContext context, string tableName)
        {
            var serviceNowTableName = ServiceNowUtils.ParseTableName(tableName);
            var fieldsExpression = GetFieldsExpression(serviceNowTableName);

            var outputDisplayValues = context.Properties.TryGetBoolValue("Output Display Values", out bool value);

            context.UseParameterSet("SysID")
                .SetParameter("Connection").ToParameter("Connection")
                .SetParameter("TableName").ToConstantValue(serviceNowTableName)
                .SetParameter("SysId").ToParameter("Sys ID")
                .SetParameter("ActualValues").ToConstantValue(outputDisplayValues && !value)
                .SetParameter("Fields").ToConstantValue(fieldsExpression);
        }
    }
}
