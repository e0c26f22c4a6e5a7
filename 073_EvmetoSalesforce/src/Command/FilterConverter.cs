/*
 * Turns PowerShell filter objects into Salesforce Filter instances for one object type. The public
 * method parses the PSObjects into descriptors. For each descriptor it finds the field by API name
 * on the ObjectInfo given at construction, maps the operator, and converts the value to the CLR
 * type that field's type needs. GetSalesforceRecord builds one converter per query and adds every
 * resulting Filter to its QueryBuilder. An unsupported operator or field type raises a
 * RuntimeException, so one bad filter stops the whole conversion.
 */
using System;
using System.Collections.Generic;
using System.Management.Automation;

using Evmeto.IntegrationLibrary.Salesforce.Service;
using Evmeto.IntegrationLibrary.Salesforce.Service.Schema.SObject;
using Evmeto.IntegrationModule.Common;
using Evmeto.IntegrationModule.Common.Extensions;
using Evmeto.Salesforce.Common;

namespace Evmeto.Salesforce.Command
{
    #region Class: FilterConverter
    public class FilterConverter
    {
        #region Constructors: FilterConverter(obj)
        /// <summary>
        /// The schema is required because every value conversion depends on the field type read
        /// from it. A null argument throws here at once instead of at the first filter.
        /// </summary>
        public FilterConverter(ObjectInfo obj)
        {
            _obj = obj ?? throw new ArgumentNullException("obj");
        }
        #endregion

        #region Method: ToSalesforceFilters()
        /// <summary>
        /// Returns a new list with one Filter per parsed descriptor, in the order the parser gives
        /// them. Null or empty input yields an empty list, so callers can add no conditions without
        /// a separate null check.
        /// </summary>
        public IList<Filter> ToSalesforceFilters(PSObject[] psObjFilters)
        {
            var salesforceFilters = new List<Filter>();
            if (psObjFilters.IsNullOrEmpty())
                return salesforceFilters;

            // Descriptor names are matched against field API names. OrderBy in GetSalesforceRecord
            // is different: it is matched by label.
            FilterDescriptorParserBase filterParser = new FilterDescriptorParser();
            IList<FilterDescriptor> filters = filterParser.ParseFilters(psObjFilters);

            foreach (FilterDescriptor filter in filters)
            {
                FieldInfo field = _obj.GetFieldByName(filter.Name);
                Filter.Operator op = Operator(filter.Operator);
                // The value is converted according to the resolved field, not the operator. For
                // example, a text "5" on an int field becomes the integer 5.
                object value = FilterValue(filter, field);
                var salesforceFilter = new Filter(field, op, value);
                salesforceFilters.Add(salesforceFilter);
            }
            return salesforceFilters;
        }
        #endregion

        #region Class Members
        private readonly ObjectInfo _obj;
        #endregion

        #region Methods

        #region Method: Operator()
        /// <summary>
        /// Maps the module's operator enum onto the Salesforce filter operator. Before and After
        /// collapse onto LessThan and GreaterThan, so Before on a date field builds the same
        /// condition as LessThan. IsOneOf and IsNotOneOf become Includes and Excludes.
        /// </summary>
        private static Filter.Operator Operator(FilterOperator filterOperator)
        {
            switch (filterOperator)
            {
                // https://developer.salesforce.com/docs/atlas.en-us.soql_sosl.meta/soql_sosl/sforce_api_calls_soql_select_conditionexpression.htm
                // Valid range query operators are:
                // =
                // !=
                // < >
                // <
                // <=
                // >=
                // And also: != and <>
                //
                // They can be applied to the following data types:
                // Boolean
                // ID
                // Date, Datetime
                // Double, Int, and Currency
                // String

                case FilterOperator.EqualTo:
                    return Filter.Operator.Equals;

                case FilterOperator.NotEqualTo:
                    return Filter.Operator.NotEquals;

                case FilterOperator.LessThan:
                case FilterOperator.Before:
                    return Filter.Operator.LessThan;

                case FilterOperator.Contains:
                    return Filter.Operator.Contains;

                case FilterOperator.GreaterThan:
                case FilterOperator.After:
                    return Filter.Operator.GreaterThan;

                case FilterOperator.LessThanOrEqualTo:
                    return Filter.Operator.LessThanOrEquals;

                case FilterOperator.GreaterThanOrEqualTo:
                    return Filter.Operator.GreaterThanOrEquals;

                case FilterOperator.DoesNotContain:
                    return Filter.Operator.NotContains;

                case FilterOperator.DoesNotStartWith:
                    return Filter.Operator.NotStartWith;

                case FilterOperator.StartsWith:
                    return Filter.Operator.StartsWith;

                case FilterOperator.IsOneOf:
                    return Filter.Operator.Includes;

                case FilterOperator.IsNotOneOf:
                    return Filter.Operator.Excludes;

                // Any operator without a case above ends here and aborts the whole filter list
                // with a PowerShell RuntimeException.
                default:
                    throw new RuntimeException($"Filter operator '{filterOperator}' not supported.");
            }
        }
        #endregion

        #region Method: FilterValue()
        /// <summary>
        /// String-like types are checked first, so they never reach the switch or its default
        /// throw. The switch labels are lowercase Salesforce type names compared exactly.
        /// </summary>
        private object FilterValue(FilterDescriptor filter, FieldInfo field)
        {
            if (FieldType.IsStringType(field.Type))
                return Converter.ToString(filter.Value);

            switch (field.Type)
            {
                // https://developer.salesforce.com/docs/atlas.en-us.soql_sosl.meta/soql_sosl/sforce_api_calls_soql_select_conditionexpression.htm
                // Valid range query operators are:
                // =
                // !=
                // < >
                // <
                // <=
                // >=
                // And also: != and <>
                //
                // They can be applied to the following data types:
                // ID
                // Date, Datetime
                // Double, Int, and Currency
                // Boolean

                // https://developer.salesforce.com/docs/atlas.en-us.soql_sosl.meta/soql_sosl/sforce_api_calls_soql_select_dateformats.htm
                // Datetime filters must not be enclosed in quotes, for example:
                // CreatedDate > 2021-06-23T12:53:00Z

                case "id":
                case "reference": return Converter.ToString(filter.Value);

                case "picklist":
                case "combobox":
                    // Picklist and combobox text is passed through the field's GetPicklistValue,
                    // whereas RecordPublisher calls GetPicklistLabel when it outputs such fields.
                    return GetPicklistValue(field, filter.Value);

                case "datetime":
                case "date":
                case "time":
                    // Date, time and datetime values all become a single DateTime type here.
                    return Converter.ToDateTime(filter.Value);

                case "boolean": return Converter.ToBool(filter.Value);
                case "byte": return Converter.ToByte(filter.Value);
                case "int": return Converter.ToInt(filter.Value);
                case "currency":
                case "percent":
                case "double": return Converter.ToDouble(filter.Value);

                // Any other type name throws, so a filter on a field of that type fails before the
                // query is built.
                default:
                    throw new RuntimeException($"Field type '{field.Type}' not supported");
            }
        }
        #endregion

        #region Method: GetPicklistValue()
        private static string GetPicklistValue(FieldInfo field, object filterValue)
        {
            return field.GetPicklistValue(Converter.ToString(filterValue));
        }
        #endregion

        #endregion
    }
    #endregion
}
