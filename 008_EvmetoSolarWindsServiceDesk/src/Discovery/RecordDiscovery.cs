using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using Evmeto.IntegrationModule.Common;
using Evmeto.IntegrationModule.Common.Extensions;
using Evmeto.IntegrationModule.Discovery;
using Evmeto.SolarWinds.ServiceDesk.Common;
using Evmeto.SolarWinds.ServiceDesk.Library.Service;
using FilterOperator = Evmeto.IntegrationModule.Discovery.FilterOperator;

namespace Evmeto.SolarWinds.ServiceDesk.Discovery
{
    /// <summary>
    /// Designer for the Get-SolarWindsRecord command
    /// </summary>
    internal class GetRecordDesigner : DiscoveryDesigner
    {
        public GetRecordDesigner(ISolarWindsService service)
            : base(service)
        {
        }

        public override void DesignActivity(IDesignContext context)
        {
            // A null or empty record type ends the design early, so the designer only sees the
            // record type choice until one is picked.
            string recordType = DesignRecordType(context);
            if (recordType.IsNullOrEmpty())
            {
                return;
            }

            string searchBy = DesignSearchBy(context, recordType);
            ObjectDef objDef = GetObjectDef(recordType);

            DesignInputs(context, objDef, searchBy);
            DesignOutputsAndFilters(context, objDef, searchBy);
        }

        /// <summary>
        /// Enables designer to specify search method
        /// </summary>
        /// <param name="context">Designer context</param>
        /// <param name="recordType">Selected record type</param>
        private static string DesignSearchBy(IDesignContext context, string recordType)
        {
            string defaultOption = GetSearchByDefault(recordType);
            IEnumerable<string> optionList = GetSearchByValues(recordType);

            // A stored search method is used even if it is not among the options for the current
            // record type. DesignInputs then throws for any value it does not recognise.
            string searchBy = context.Properties.GetValueOrDefault("Search By") ?? defaultOption;
            context.AddDiscovery("Search By")
                .WithValue(searchBy)
                .WithOptions(optionList);

            return searchBy;
        }

        /// <summary>
        /// Gets the default search 
        /// </summary>
        /// <param name="recordType">Name of the record type chosen by the user</param>
        /// <returns>Default search method for the record type</returns>
        private static string GetSearchByDefault(string recordType)
        {
            // Requesters have no search by ID, so their default is Filters, which is also the only
            // option offered for them below.
            switch (recordType)
            {
                case "Requester":
                    return "Filters";
            }

            return "Record ID";
        }

        /// <summary>
        /// Gets the list of possible options for finding records by
        /// </summary>
        /// <param name="recordType">Name of the record type chosen by the user</param>
        /// <returns>Possible search methods for the record type</returns>
        private static IEnumerable<string> GetSearchByValues(string recordType)
        {
            switch (recordType)
            {
                case "Requester":
                    return new List<string>
                    {
                        "Filters"
                    };
            }

            return new List<string>
            {
                "Filters",
                "Record ID"
            };
        }

        /// <summary>
        /// Enables designer to create parameters
        /// </summary>
        /// <param name="context">Designer context</param>
        /// <param name="objDef">Object definition for the chosen record type</param>
        /// <param name="searchBy">Search by option</param>
        /// <exception cref="DiscoveryException">Specified invalid search by option</exception>
        private static void DesignInputs(IDesignContext context, ObjectDef objDef, string searchBy)
        {
            context.AddParameter("Connection")
                .WithDataType(typeof(Hashtable))
                .IsMandatory();

            // Exactly one of these parameter groups is produced, and it has to line up with the
            // parameter set the finalizer chooses for the same search method.
            switch (searchBy)
            {
                case "Record ID":
                    context.AddParameter("RecordId")
                        .IsMandatory()
                        .WithDataType(typeof(long));
                    break;

                case "Filters":
                    context.AddParameter("OrderBy")
                        .WithDisplayName("Order By")
                        .WithDataType(typeof(string))
                        .WithOptions(GetOrderByValues(objDef));

                    context.AddParameter("Ascending")
                        .WithDataType(typeof(bool));

                    context.AddParameter("Limit")
                        .WithDataType(typeof(int));
                    break;

                default:
                    throw new DiscoveryException("Invalid Search By option specified: " + searchBy + ".");
            }
        }

        /// <summary>
        /// Gets the list of valid 'order' by values
        /// </summary>
        /// <param name="objectDef">Object definition for the current record type</param>
        /// <returns>Collection of valid 'order by' options for the current record type</returns>
        private static IEnumerable<string> GetOrderByValues(ObjectDef objectDef)
        {
            // Only fields whose output is marked sortable become Order By options. A field with no
            // output is treated as not sortable.
            return objectDef.Fields
                .Where(f => f.Output?.CanSort ?? false)
                .Select(f => f.Name);
        }

        /// <summary>
        /// Enables designer to select outputs and filters
        /// </summary>
        /// <param name="context">Designer context</param>
        /// <param name="objectDef">Object definition for the chosen record type</param>
        /// <param name="searchBy">Search method</param>
        private void DesignOutputsAndFilters(
            IDesignContext context,
            ObjectDef objectDef,
            string searchBy)
        {
            DesignStandardFields(context, searchBy, objectDef);
            DesignCustomFields(context, objectDef.RecordType);

            context.AddOutput("RecordType")
                .WithDataType(typeof(string));

            // The request variables output is added only for Incident records.
            if (objectDef.RecordType == "Incident")
            {
                context.AddOutput("RequestVariables")
                    .WithDataType(typeof(Library.Service.Data.RequestVariable[]));
            }
        }

        /// <summary>
        /// Enables designer to select standard fields as outputs and filters
        /// </summary>
        /// <param name="context">Designer context</param>
        /// <param name="searchBy">Search method</param>
        /// <param name="objectDef">Object definition for the chosen record type</param>
        private void DesignStandardFields(IDesignContext context, string searchBy, ObjectDef objectDef)
        {
            foreach (FieldDef field in objectDef.Fields)
            {
                // Every field with an output is offered as an output, whatever the search method;
                // filters are added only under Filters.
                DesignOutput(context, field);
                DesignFilter(context, searchBy, field);
            }
        }

        /// <summary>
        /// Enables designer to select custom fields as outputs and filters
        /// </summary>
        /// <param name="context">Designer context</param>
        /// <param name="recordType">Selected record type</param>
        private void DesignCustomFields(IDesignContext context, string recordType)
        {
            IEnumerable<Library.Service.Data.CustomField> customFields =
                SolarWindsProvider.GetCustomFields(recordType);

            foreach (Library.Service.Data.CustomField field in customFields)
            {
                // Binary custom fields are left out of the outputs, matching how the base designer
                // treats custom parameters.
                if (field.Type == typeof(byte[]))
                {
                    continue;
                }

                context.AddOutput(MakeCustomFieldId(field.Id))
                    .WithDisplayName(field.Name)
                    .WithDataType(field.Type);
            }
        }

        /// <summary>
        /// Adds an output for the specified field
        /// </summary>
        /// <param name="context">Designer context</param>
        /// <param name="field">Field details</param>
        private static void DesignOutput(IDesignContext context, FieldDef field)
        {
            if (field.Output == null)
            {
                return;
            }

            context.AddOutput(field.Name)
                .WithDataType(GetOutputType(field));
        }

        /// <summary>
        /// Adds a filter for the specified field
        /// </summary>
        /// <param name="context">Designer context</param>
        /// <param name="searchBy">Search method</param>
        /// <param name="field">Field details</param>
        private void DesignFilter(IDesignContext context, string searchBy, FieldDef field)
        {
            if (searchBy != "Filters")
            {
                return;
            }

            if (field.Filter == null)
            {
                return;
            }

            FilterOperator filterOperators = GetFilterOperators(field);
            // A field whose configured operators all fail to parse gets no filter at all, rather
            // than a filter with no operators.
            if (filterOperators == default(FilterOperator))
            {
                return;
            }

            IActivityFilterBuilder filterBuilder = context.AddFilter(field.Name)
                .WithDataType(GetFilterType(field))
                .WithOperators(filterOperators);

            // Some fields have discrete values, export them if so
            if (field.Filter.ValueList == null)
            {
                return;
            }

            IEnumerable<object> values = GetValues(field.Filter.ValueList);
            filterBuilder.WithOptions(values);
        }

        /// <summary>
        /// Gets the list of valid filter operators
        /// </summary>
        /// <param name="field">Field details</param>
        private static FilterOperator GetFilterOperators(FieldDef field)
        {
            FilterOperator filterOperators = default(FilterOperator);

            // Add filter for each filter operator specified by SolarWinds
            foreach (OperatorDef filterMethod in field.Filter.Operators)
            {
                foreach (var filter in filterMethod.Name)
                {
                    // Operator names are parsed case-sensitively and OR'd together as flags;
                    // unknown names are skipped silently.
                    if (Enum.TryParse(filter, out FilterOperator solvedOp))
                    {
                        filterOperators |= solvedOp;
                    }
                }
            }

            return filterOperators;
        }

        /// <summary>
        /// Gets the type for the given field's output
        /// </summary>
        /// <param name="field">Field details</param>
        private static Type GetOutputType(FieldDef field)
        {
            return Type.GetType(field.Output.DataType);
        }

        /// <summary>
        /// Gets the type for the given field's filter
        /// </summary>
        /// <param name="field">Field details</param>
        private static Type GetFilterType(FieldDef field)
        {
            return Type.GetType(field.Filter.DataType);
        }

        protected override IEnumerable<string> GetRecordTypes()
        {
            // Only objects that can be retrieved are offered, listed by display name.
            return ModuleConfig.ServiceDeskObjects
                .Where(o => o.CanRetrieve)
                .Select(o => o.DisplayName);
        }
    }

    /// <summary>
    /// Finalizer for the Get-SolarWindsRecord command
    /// </summary>
    internal class GetRecordFinalizer : DiscoveryFinalizer
    {
        public GetRecordFinalizer(ISolarWindsService service)
            : base(service)
        {
        }

        public override void FinalizeActivity(IFinalizeContext context)
        {
            string recordType = GetRecordType(context);
            string searchBy = GetSearchBy(context);

            // Any search method other than these two leaves no parameter set chosen, and nothing
            // is thrown here.
            switch (searchBy)
            {
                case "Record ID":
                    context.UseParameterSet("ByRecordId")
                        .SetParameter("RecordType").ToConstantValue(recordType)
                        .SetParameter("Connection").ToParameter("Connection")
                        .SetParameter("RecordId").ToParameter("RecordId");
                    break;

                case "Filters":
                    {
                        ICommandActivityBuilder commandFinalizer = context.UseParameterSet("ByFilter")
                            .SetParameter("RecordType").ToConstantValue(recordType)
                            .SetParameter("Connection").ToParameter("Connection")
                            .SetParameter("OrderBy").ToParameter("OrderBy")
                            .SetParameter("Ascending").ToParameter("Ascending")
                            .SetParameter("Limit").ToParameter("Limit");

                        // The Filters parameter is bound only when at least one filter is set, so
                        // an unfiltered search passes no expression.
                        if (context.ListFiltersThatAreSet().Any())
                        {
                            commandFinalizer.SetParameter("Filters").ToFilterExpression(
                                new PowerShellFormatProvider());
                        }
                    }
                    break;
            }
        }
    }
}
