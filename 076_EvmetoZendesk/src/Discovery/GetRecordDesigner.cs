/*
 * Designs the record lookup step by step, and shows only the record type choice until a type is
 * set. After that it adds the connection, a search mode that defaults to Filters when absent, the
 * parameters that mode needs, and outputs. The outputs come from ZendeskPropertyInfo for the
 * record type, plus one output per custom ticket field when the record is a ticket. The record
 * type name is resolved to a model type for filters and outputs, so an unlisted name throws at
 * that point.
 */
using Evmeto.IntegrationModule.Common.Extensions;

namespace Evmeto.Zendesk.Discovery
{
    using System;
    using System.Collections;
    using System.Collections.Generic;
    using System.Linq;
    using IntegrationModule.Discovery;
    using Evmeto.Zendesk.Domain;
    using Library.Attributes;
    using Library.Domain;
    using Library.Helpers;
    using Library.Model;

    public class GetRecordDesigner : DiscoveryDesigner
    {
        public GetRecordDesigner(IZendeskClient zendeskClient) : base(zendeskClient)
        {
        }

        public override void DesignActivity(IDesignContext context)
        {
            var recordType = DesignRecordType(context);
            // With no record type in the properties, only the Record Type discovery is returned,
            // so a type must be chosen before anything else appears.
            if (string.IsNullOrEmpty(recordType))
            {
                return;
            }

            context.AddParameter("Connection")
                .WithDataType(typeof(Hashtable))
                .IsMandatory(true);

            // A search mode other than the three offered adds none of the search parameters, but
            // outputs are still added.
            var searchBy = DesignSearchBy(context);
            if (searchBy == "Record Id")
            {
                context.AddParameter("Record ID")
                    .IsMandatory(true)
                    .WithDataType(typeof(long))
                    .AllowEmptyString(true);
            }
            else if (searchBy == "Query")
            {
                // Query and Filters both get these two ordering parameters, and the Order By
                // choices depend on whether the record is a ticket.
                context.AddParameter("Ascending")
                    .WithDataType(typeof(bool));
                context.AddParameter("Order By")
                    .WithDataType(typeof(string))
                    .WithValues(GetSortByOptions(recordType));
                context.AddParameter("Query")
                    .IsMandatory(true)
                    .WithDataType(typeof(string));
            }
            else if (searchBy == "Filters")
            {
                context.AddParameter("Ascending")
                    .WithDataType(typeof(bool));
                context.AddParameter("Order By")
                    .WithDataType(typeof(string))
                    .WithValues(GetSortByOptions(recordType));

                AddFilters(context, recordType);
            }

            AddOutputs(context, recordType);
        }

        private static string DesignRecordType(IDesignContext context)
        {
            var recordType = context.Properties.GetValueOrDefault("Record Type");
            context.AddDiscovery("Record Type")
                .WithValue(recordType)
                .WithValues(Names.RecordTypes);
            return recordType;
        }

        private static string DesignSearchBy(IDesignContext context)
        {
            // When the property is absent, Filters is used and shown as the selected value.
            var searchBy = context.Properties.GetValueOrDefault("Search By") ?? "Filters";
            context.AddDiscovery("Search By")
                .WithValue(searchBy)
                .WithValues(new object[] { "Filters", "Record Id", "Query" });
            return searchBy;
        }

        private void AddOutputs(IDesignContext context, string recordType)
        {
            // An unlisted record type name throws here in every search mode, since outputs are
            // always added.
            var recordTypeType = GetRecordType(recordType);

            AddSystemOutputs(context, recordTypeType);
            AddCustomFieldOutputs(context, recordTypeType);
        }

        private static void AddSystemOutputs(IDesignContext context, Type type)
        {
            var outputs = ZendeskPropertyInfo.GetOutputs(type);
            if (!outputs.Any())
            {
                return;
            }

            foreach (var output in outputs)
            {
                context.AddOutput(output.Id).WithDisplayName(output.Name).WithDataType(output.Type);
            }
        }

        private void AddCustomFieldOutputs(IDesignContext context, Type recordType)
        {
            // Only tickets get custom field outputs; users, groups and organizations return at
            // once.
            if (recordType != typeof(Ticket))
            {
                return;
            }

            // A title that an earlier output already shows gives way to the output id, the name
            // the ticket's value is published under.
            var names = new HashSet<string>(ZendeskPropertyInfo.GetOutputs(recordType).Select(o => o.Name),
                StringComparer.OrdinalIgnoreCase);
            // Worked example: if a system output is named Subject and custom field 360 is titled
            // subject, the case-insensitive set already holds the name, so that output is shown as
            // custom_field_360. A second custom field whose title is already taken falls back the
            // same way.
            foreach (var customField in GetTicketCustomFields())
            {
                context.AddOutput(FormatCustomFieldId(customField.Id))
                    .WithDisplayName(names.Add(customField.Title) ? customField.Title : FormatCustomFieldId(customField.Id))
                    .WithDataType(GetCustomFieldType(customField.Type));
            }
        }

        private static void AddFilters(IDesignContext context, string recordType)
        {
            var recordTypeType = GetRecordType(recordType);
            AddFilters(context, recordTypeType);
        }

        private static void AddFilters(IDesignContext context, Type recordType)
        {
            // Each filter's operator flags are translated before they are attached, and a value
            // list is set only when the filter declares one.
            foreach (var filter in ZendeskPropertyInfo.GetFilters(recordType))
            {
                var builder = context.AddFilter(filter.Id)
                    .WithDisplayName(filter.Name)
                    .WithDataType(filter.Type)
                    .WithOperators(ToDiscoveryOperators(filter.Operators));

                if (filter.Values != null)
                {
                    builder.WithValues(filter.Values);
                }
            }
        }

        /// <summary>
        /// Hands the library's operator flags to the designer's FilterOperator one flag at a time, by
        /// name, so that the runtime parser reads the same names back.
        /// </summary>
        private static IntegrationModule.Discovery.FilterOperator ToDiscoveryOperators(Library.Attributes.FilterOperator operators)
        {
            // The Where keeps values with at most one set bit, because o & (o - 1) clears the
            // lowest bit: 4 & 3 is 0, so 4 is kept, while 6 & 5 is 4, so 6 is dropped. Combined
            // members therefore add no name of their own. Each kept name must also exist in the
            // designer's enum, or Enum.Parse throws. A zero member, if the enum has one, always
            // passes HasFlag.
            return Enum.GetValues(typeof(Library.Attributes.FilterOperator)).Cast<Library.Attributes.FilterOperator>()
                .Where(o => ((int)o & ((int)o - 1)) == 0 && operators.HasFlag(o))
                .Aggregate((IntegrationModule.Discovery.FilterOperator)0, (all, o) => all | (IntegrationModule.Discovery.FilterOperator)
                    Enum.Parse(typeof(IntegrationModule.Discovery.FilterOperator), o.ToString()));
        }

        private static Type GetRecordType(string recordType)
        {
            // Matching is exact and case-sensitive; any other name throws, and that is how an
            // unsupported record type stops the design.
            switch (recordType)
            {
                case "Ticket":
                    return typeof(Ticket);
                case "User":
                    return typeof(User);
                case "Group":
                    return typeof(Group);
                case "Organization":
                    return typeof(Organization);
                default:
                    throw ExceptionFactory.RecordTypeSupported(recordType);
            }
        }

        private static IEnumerable<object> GetSortByOptions(string recordType)
        {
            // Tickets get their own sort choices; every other record type shares one list.
            return recordType == "Ticket" ? Names.SortByOptionsTicket : Names.SortByOptions;
        }
    }
}
