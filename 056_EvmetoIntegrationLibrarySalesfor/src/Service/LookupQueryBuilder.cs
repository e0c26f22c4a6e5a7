/*
 * Turns a target object's schema and its lookup filter metadata into a SOQL query string through
 * QueryBuilder. The constructor validates the object, fixes the selected fields and sort order,
 * and records whether the filters are usable. Build then adds the boolean filter structure and one
 * Filter per filter item, while BuildWithoutFilters skips both. An unsupported filter item becomes
 * an Id-not-equal-null filter, so positions still match the structure's numbers. Schema problems
 * throw from the constructor, whereas filter problems during Build give null.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using Evmeto.IntegrationLibrary.Salesforce.Extensions;
using static Evmeto.IntegrationLibrary.Salesforce.Service.Data.ReferencePicklist;
using Evmeto.IntegrationLibrary.Salesforce.Service.Schema.SObject;
using Evmeto.IntegrationLibrary.Salesforce.Service.Schema.Tooling;

namespace Evmeto.IntegrationLibrary.Salesforce.Service
{
    public class LookupQueryBuilder
    {
        /// <summary>
        /// Schema of the object being queried; every filter field is looked up in it.
        /// </summary>
        private readonly ObjectInfo _targetObj;
        private readonly LookupFilters _lookupFilters;
        /// <summary>
        /// False when the filters are missing, inactive or empty; Build then returns null instead
        /// of a query.
        /// </summary>
        private readonly bool _canBuild;
        /// <summary>
        /// Starts as the Id and name fields and may gain the lookup Id and display fields; it is a
        /// List, so Add works on it.
        /// </summary>
        private readonly ICollection<string> _queryFields;
        private readonly string _orderBy;
        /// <summary>
        /// Filled on first use by TargetObjIdField and reused after that.
        /// </summary>
        private FieldInfo _targetObjIdField;

        /// <summary>
        /// Lookup query builder
        /// </summary>
        /// <param name="targetObj"></param>
        /// <param name="lookupFilters"></param>
        /// <param name="lookupFields"></param>
        public LookupQueryBuilder(ObjectInfo targetObj, LookupFilters lookupFilters, LookupFields lookupFields = null)
        {
            // Both fields must be set before Validate and GetDefaultQueryFields, which read them;
            // either call may throw SalesforceServiceException out of the constructor.
            _lookupFilters = lookupFilters;
            _targetObj = targetObj;
            _canBuild = Validate();
            _queryFields = GetDefaultQueryFields(out var orderBy);
            _orderBy = orderBy;

            // Without lookupFields the query keeps the Id and name fields, ordered by the name
            // field.
            if (lookupFields == null) return;

            // The Contains checks keep a field from being listed twice, e.g. when the display
            // field is the name field.
            if (!_queryFields.Contains(lookupFields.IdField))
                _queryFields.Add(lookupFields.IdField);

            if (!_queryFields.Contains(lookupFields.DisplayField))
                _queryFields.Add(lookupFields.DisplayField);

            // A non-empty OrderBy replaces the name-field ordering; otherwise the default stays.
            if (!lookupFields.OrderBy.IsNullOrEmpty())
                _orderBy = lookupFields.OrderBy;
        }

        /// <summary>
        /// Build lookup query
        /// </summary>
        /// <returns></returns>
        public string Build()
        {
            try
            {
                // Any exception below is caught and turned into null, such as a value that fails
                // to parse or a structure number past the filter count.
                if (!_canBuild) return null;

                var queryBuilder = CreateQueryBuilder(_targetObj);

                // When the boolean filter is null or empty, QueryBuilder joins all filters with
                // AND; otherwise its numbers pick filters by position.
                queryBuilder.AddFilterStructure(_lookupFilters.Metadata.BooleanFilter);

                AddFilters(queryBuilder);

                if (!_canBuild) return null;

                return queryBuilder.Build();
            }
            catch (Exception)
            {
                return null;
            }
        }

        /// <summary>
        /// Build lookup query without filters
        /// </summary>
        /// <returns></returns>
        public string BuildWithoutFilters()
        {
            // Still sends the fixed fields and sort order, and works even when _canBuild is false.
            var queryBuilder = CreateQueryBuilder(_targetObj);

            return queryBuilder.Build();
        }

        #region Private methods

        private QueryBuilder CreateQueryBuilder(ObjectInfo targetObj)
        {
            var queryBuilder = new QueryBuilder(targetObj.Name);

            queryBuilder.AddFields(_queryFields);
            queryBuilder.AddOrderBy(_orderBy);

            return queryBuilder;
        }

        /// <summary>
        /// The Id field comes first, then the name field, which is also the sort field; if either
        /// field is missing this throws, so the object must have both for a lookup query.
        /// </summary>
        private ICollection<string> GetDefaultQueryFields(out string orderBy)
        {
            var queryFields = new List<string>(_targetObj.Fields.Count);
            orderBy = string.Empty;

            var idField = TargetObjIdField;
            if (idField == null)
                throw new SalesforceServiceException("Id field must be provided for lookup query");

            var nameField = _targetObj.GetNameField();
            if (nameField == null)
                throw new SalesforceServiceException("Name field must be provided for lookup query");

            queryFields.Add(idField.Name);
            queryFields.Add(nameField.Name);
            orderBy = nameField.Name;

            return queryFields;
        }

        private void AddFilters(QueryBuilder queryBuilder)
        {
            // We assume all the lookup filters apply to a single object

            foreach (var filterItem in _lookupFilters.Metadata.FilterItems)
            {
                // Exactly one filter per item keeps the n-th item at position n, which the numbers
                // in BooleanFilter refer to; dropping an unsupported item would shift every later
                // number.
                var filter = CreateFilter(filterItem);
                queryBuilder.AddFilter(filter);// filters are added anyway. Invalid filters are replaced by an always-true filter
            }
        }

        private Filter CreateFilter(LookupFilters.FilterItem filterItem)
        {
            // Fields starting with $Source, in any case, are not resolved against the target
            // object and get the placeholder filter.
            if (filterItem.Field.StartsWith("$Source", StringComparison.InvariantCultureIgnoreCase)) return DummyTrue;

            // comparing fields is not supported, so this criterion is excluded
            if (!filterItem.ValueField.IsNullOrEmpty()) return DummyTrue;

            // Null when the target object has no such field, so the criterion is skipped instead
            // of failing the query.
            var field = GetField(filterItem);

            if (field == null) return DummyTrue;

            var @operator = GetFilterOperator(filterItem);

            if (@operator == null) return DummyTrue;

            // Parsing may throw for a malformed value; Build catches that and returns null for the
            // whole query.
            var value = GetFilterValue(filterItem, field);

            return new Filter(field, @operator.Value, value);
        }

        /// <summary>
        /// A new filter on the Id field is created on each read; the note on AddFilter treats it as
        /// always true, so under AND the other criteria decide the result.
        /// </summary>
        private Filter DummyTrue => new Filter(TargetObjIdField, Filter.Operator.NotEquals, null);

        private FieldInfo GetField(LookupFilters.FilterItem filterItem)
        {
            // Only the first match is used; no match gives null.
            return _targetObj.FindFieldsByName(filterItem.GetFieldName(_targetObj.Name)).FirstOrDefault();
        }

        /// <summary>
        /// Matching is case-sensitive, so "Equals" is not recognized and gives null, as the
        /// multi-value and unknown operations do.
        /// </summary>
        private static Filter.Operator? GetFilterOperator(LookupFilters.FilterItem filterItem)
        {
            if (filterItem == null) return null;

            switch (filterItem.Operation)
            {
                case "equals": return Filter.Operator.Equals;
                case "notEqual": return Filter.Operator.NotEquals;
                case "lessThan": return Filter.Operator.LessThan;
                case "greaterThan": return Filter.Operator.GreaterThan;
                case "lessOrEqual": return Filter.Operator.LessThanOrEquals;
                case "greaterOrEqual": return Filter.Operator.GreaterThanOrEquals;
                case "contains": return Filter.Operator.Contains;
                case "notContain": return Filter.Operator.NotContains;
                case "startsWith": return Filter.Operator.StartsWith;

                case "within":
                case "includes":
                case "excludes":
                    {
                        // multi-value operators are not supported
                        return null;
                    }
            }

            return null;
        }

        private static object GetFilterValue(LookupFilters.FilterItem filter, FieldInfo field)
        {
            // Null and empty values return before any type check, so they never reach the Parse
            // calls below.
            if (filter.Value == null) return null;
            if (filter.Value == string.Empty) return string.Empty;

            if (FieldType.IsStringType(field.Type)) return filter.Value;

            // ReSharper disable once ArrangeRedundantParentheses
            switch (field.Type)
            {
                // types which are constrained to a list of options are treated as strings

                case FieldType.Id:
                case FieldType.Reference:
                case FieldType.Picklist:
                case FieldType.Combobox:
                case FieldType.Multipicklist:
                    return filter.Value;

                case FieldType.Datetime:
                case FieldType.Date:
                // DateTime.Parse here uses the current culture, while the numeric parses below use
                // the invariant culture.
                case FieldType.Time: return DateTime.Parse(filter.Value);

                // Only "true", in any case, gives true; "1" or "yes" give false.
                case FieldType.Boolean: return filter.Value.Equals("true", StringComparison.InvariantCultureIgnoreCase);

                case FieldType.Byte: return byte.Parse(filter.Value, CultureInfo.InvariantCulture);
                case FieldType.Int: return int.Parse(filter.Value, CultureInfo.InvariantCulture);

                case FieldType.Currency:
                case FieldType.Percent:
                // The invariant culture means a dot decimal separator, e.g. "12.5" becomes 12.5
                // whatever the machine's locale.
                case FieldType.Double: return double.Parse(filter.Value, CultureInfo.InvariantCulture);
            }

            return filter.Value;
        }



        /// <summary>
        /// Problems with the target object throw, but problems with the filters only return false,
        /// so a query can still be built with BuildWithoutFilters.
        /// </summary>
        private bool Validate()
        {
            if (_targetObj == null)
                throw new SalesforceServiceException("Target object not specified");

            if (_targetObj.Name.IsNullOrEmpty())
                throw new SalesforceServiceException("Target object name not specified");

            if (_targetObj.Fields == null || _targetObj.Fields.Count == 0)
                throw new SalesforceServiceException("Target object fields not specified");

            if (_lookupFilters == null) return false;
            if (!_lookupFilters.Active) return false;
            if (_lookupFilters.Metadata == null) return false;
            if (_lookupFilters.Metadata.FilterItems == null) return false;
            if (_lookupFilters.Metadata.FilterItems.Count == 0) return false;

            return true;
        }

        /// <summary>
        /// Lazy cache; a null result is not kept, so GetIdField runs again on each read until it
        /// returns a field.
        /// </summary>
        private FieldInfo TargetObjIdField => _targetObjIdField ?? (_targetObjIdField = _targetObj.GetIdField());

        #endregion
    }
}
