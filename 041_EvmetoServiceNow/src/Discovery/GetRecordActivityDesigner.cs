/*
 * Designs a record-reading activity in stages. Three pickers (table, search mode, display values)
 * are always declared; the connection and mode-specific inputs, outputs and filters are added only
 * once a table is chosen. Each mode method fetches the table's fields once and turns every field
 * into an output, and Filters mode also turns filterable fields into filters.
 * GetRecordActivityFinalizer reads the same three properties to choose a parameter set, so the
 * option strings here must match its cases.
 */
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using Evmeto.IntegrationLibrary.ServiceNow.Data;
using Evmeto.IntegrationLibrary.ServiceNow.Domain;
using Evmeto.IntegrationModule.Common.Extensions;
using Evmeto.IntegrationModule.Discovery;
using Evmeto.ServiceNow.Domain;
using Evmeto.ServiceNow.Extensions;

using IServiceNowExplorer = Evmeto.IntegrationLibrary.ServiceNow.Domain.IServiceNowExplorer;

namespace Evmeto.ServiceNow.Discovery
{
    public class GetRecordActivityDesigner : ServiceNowDesignerBase
    {
        public GetRecordActivityDesigner(IServiceNowExplorer serviceNow) : base(serviceNow)
        {
        }

        public override void DesignActivity(IDesignContext context)
        {
            var allTableNames = ListTableNames();

            var tableName = context.Properties.GetValueOrDefault("Table Name");

            context.AddDiscovery("Table Name")
                .WithValue(tableName)
                .WithOptions(allTableNames);

            // An unset search mode shows as Filters, the same default the finalizer applies.
            var searchMethod = context.Properties.GetValueOrDefault("Search By") ?? "Filters";
            context.AddDiscovery("Search By")
                .WithValue(searchMethod)
                .WithOptions("Filters", "Query", "Sys ID", "None");

            // Display values default to True when unset, stored as the text of bool.TrueString or
            // bool.FalseString.
            var outputDisplayValues = context.Properties.GetValueOrDefault("Output Display Values", bool.TrueString);
            context.AddDiscovery("Output Display Values")
                .WithValue(outputDisplayValues)
                .WithOptions(bool.FalseString, bool.TrueString);

            if (tableName.IsNullOrEmpty())
                return;

            context.AddParameter("Connection")
                .WithDataType(typeof(Hashtable))
                .IsMandatory(true);

            // A Search By value outside the four options matches no case, so only the Connection
            // parameter is declared.
            switch (searchMethod)
            {
                case "Filters":
                    DesignFiltersParams(context, tableName);
                    break;
                case "Query":
                    DesignQueryParams(context, tableName);
                    break;
                case "Sys ID":
                    DesignSysIdParams(context, tableName);
                    break;

                case "None":
                    DesignDefaultParams(context, tableName);
                    break;
            }
        }

        /// <summary>
        /// Filters mode: paging and ordering inputs, an output for each field, and a filter for
        /// each field whose IsFilteringSupported is true.
        /// </summary>
        private void DesignFiltersParams(IDesignContext context, string tableName)
        {
            context.AddParameter("Ascending")
                .WithDataType(typeof(bool));

            context.AddParameter("Record Limit")
                .WithDataType(typeof(int));

            context.AddParameter("Record Offset")
                .WithDataType(typeof(int));

            var fields = ListFields(tableName);
            // Order By offers field labels sorted alphabetically, while outputs and filters are
            // keyed by each field's Element.
            context.AddParameter("Order By")
                .WithDataType(typeof(string))
                .WithOptions(
                    fields.Select(x => x.Label)
                        .OrderBy(x => x)
                );

            foreach (var field in fields)
            {
                // Any field with choices is typed as string regardless of its field type, so a
                // choice field whose type is int still outputs string.
                context.AddOutput(field.Element)
                    .WithDisplayName(field.Label)
                    .WithDataType(field.Choices.Any() ? typeof(string) : field.FieldType.DataType)
                    .WithDescription(field.Hint);

                if (!field.IsFilteringSupported())
                    continue;

                // Filters keep the field's own data type even when it has choices, and offer the
                // choice labels as options.
                context.AddFilter(field.Element)
                    .WithDisplayName(field.Label)
                    .WithDataType(field.FieldType.DataType)
                    .WithOperators(field.ListFilterOperators())
                    .WithOptions(
                        field.Choices.Select(x => x.Label)
                    );
            }
        }

        /// <summary>
        /// Query mode: a mandatory query string that may be empty, plus the same paging, ordering
        /// and field outputs as Filters mode, but no filters.
        /// </summary>
        private void DesignQueryParams(IDesignContext context, string tableName)
        {
            context.AddParameter("Query")
                .IsMandatory(true)
                .WithDataType(typeof(string))
                .AllowEmptyString(true);

            context.AddParameter("Ascending")
                .WithDataType(typeof(bool));

            context.AddParameter("Record Limit")
                .WithDataType(typeof(int));

            context.AddParameter("Record Offset")
                .WithDataType(typeof(int));


            var fields = ListFields(tableName);
            context.AddParameter("Order By")
                .WithDataType(typeof(string))
                .WithOptions(
                    fields.Select(x => x.Label)
                        .OrderBy(x => x)
                );

            foreach (var field in fields)
            {
                context.AddOutput(field.Element)
                    .WithDisplayName(field.Label)
                    .WithDataType(field.Choices.Any() ? typeof(string) : field.FieldType.DataType)
                    .WithDescription(field.Hint);
            }
        }

        /// <summary>
        /// None mode declares the same inputs and outputs as Query mode, without the Query
        /// parameter.
        /// </summary>
        private void DesignDefaultParams(IDesignContext context, string tableName)
        {
            context.AddParameter("Ascending")
                .WithDataType(typeof(bool));

            context.AddParameter("Record Limit")
                .WithDataType(typeof(int));

            context.AddParameter("Record Offset")
                .WithDataType(typeof(int));

            var fields = ListFields(tableName);
            context.AddParameter("Order By")
                .WithDataType(typeof(string))
                .WithOptions(
                    fields.Select(x => x.Label)
                        .OrderBy(x => x)
                );

            foreach (var field in fields)
            {
                context.AddOutput(field.Element)
                    .WithDisplayName(field.Label)
                    .WithDataType(field.Choices.Any() ? typeof(string) : field.FieldType.DataType)
                    .WithDescription(field.Hint);
            }
        }

        /// <summary>
        /// Sys ID mode has no paging or ordering inputs; it declares only the mandatory Sys ID and
        /// the per-field outputs, which the finalizer maps to the SysID parameter set.
        /// </summary>
        private void DesignSysIdParams(IDesignContext context, string tableName)
        {
            var fields = ListFields(tableName);

            context.AddParameter("Sys ID")
                .IsMandatory(true)
                .WithDisplayName("Sys ID")
                .WithDataType(typeof(string));

            foreach (var field in fields)
            {
                context.AddOutput(field.Element)
                    .WithDisplayName(field.Label)
                    .WithDataType(field.Choices.Any() ? typeof(string) : field.FieldType.DataType)
                    .WithDescription(field.Hint);
            }
        }
    }
}
