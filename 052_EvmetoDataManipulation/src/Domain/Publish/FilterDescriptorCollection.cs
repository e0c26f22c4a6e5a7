/*
 * Holds the filters parsed from PowerShell objects, keyed by name. Matches decides whether one
 * column value passes the filter of the same name. The comparison depends on the value's runtime
 * type: DateTime and long values are compared as ordered values, and everything else as text.
 * Values are converted with ValueConverter. A key without a filter, or an operator a type branch
 * does not handle, counts as a match.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Management.Automation;
using System.Text.RegularExpressions;
using Evmeto.IntegrationModule.Common;

namespace Evmeto.DataManipulation.Domain.Publish
{
    public class FilterDescriptorCollection : IFilterDescriptorCollection
    {
        private readonly Dictionary<string, FilterDescriptor> _filters;

        public FilterDescriptorCollection(PSObject[] filters)
        {
            if (filters != null)
            {
                var filterParser = new FilterDescriptorParser();
                // ToDictionary throws ArgumentException when two filters share a Name.
                _filters = filters
                    .Select(x => filterParser.ParseFilter(x))
                    .ToDictionary(y => y.Name);
            }
            else
                _filters = new Dictionary<string, FilterDescriptor>();
        }

        public bool Matches(string key, object value)
        {
            if (_filters.ContainsKey(key))
            {
                var filter = _filters[key];
                // DateTime and long are the types DataSetBuilder stores for Date and Number
                // columns. DBNull, left by an empty Date cell, is not a DateTime and takes the
                // string branch.
                if (value is DateTime)
                {
                    var dateValue = _valueConverter.Convert<DateTime>(value);
                    var dateFilter = _valueConverter.Convert<DateTime>(filter.Value);

                    switch (filter.Operator)
                    {
                        case FilterOperator.EqualTo:
                            if (dateValue == dateFilter)
                                return true;
                            return false;
                        case FilterOperator.NotEqualTo:
                            if (dateValue != dateFilter)
                                return true;
                            return false;
                        case FilterOperator.GreaterThan:
                            if (dateValue > dateFilter)
                                return true;
                            return false;
                        case FilterOperator.LessThan:
                            if (dateValue < dateFilter)
                                return true;
                            return false;
                        case FilterOperator.GreaterThanOrEqualTo:
                            if (dateValue >= dateFilter)
                                return true;
                            return false;
                        case FilterOperator.LessThanOrEqualTo:
                            if (dateValue <= dateFilter)
                                return true;
                            return false;
                    }
                }
                else if (value is long)
                {
                    var numberValue = _valueConverter.Convert<long>(value);
                    var numberFilter = _valueConverter.Convert<long>(filter.Value);

                    switch (filter.Operator)
                    {
                        case FilterOperator.EqualTo:
                            if (numberValue == numberFilter)
                                return true;
                            return false;
                        case FilterOperator.NotEqualTo:
                            if (numberValue != numberFilter)
                                return true;
                            return false;
                        case FilterOperator.LessThanOrEqualTo:
                            if (numberValue <= numberFilter)
                                return true;
                            return false;
                        case FilterOperator.GreaterThanOrEqualTo:
                            if (numberValue >= numberFilter)
                                return true;
                            return false;
                        case FilterOperator.LessThan:
                            if (numberValue < numberFilter)
                                return true;
                            return false;
                        case FilterOperator.GreaterThan:
                            if (numberValue > numberFilter)
                                return true;
                            return false;
                    }
                }
                else
                {
                    // Nulls become empty strings, so Equals and Contains never get a null. As a
                    // result, Contains with an empty filter value always matches, and
                    // DoesNotContain never does.
                    var x = _valueConverter.Convert<string>(value) ?? string.Empty;
                    var y = _valueConverter.Convert<string>(filter.Value) ?? string.Empty;

                    switch (filter.Operator)
                    {
                        case FilterOperator.EqualTo:
                            // Equals and Contains compare ordinally and are case-sensitive.
                            // StartsWith and EndsWith with a string argument use the current
                            // culture.
                            if (x.Equals(y))
                                return true;

                            return false;
                        case FilterOperator.NotEqualTo:
                            if (!x.Equals(y))
                                return true;

                            return false;
                        case FilterOperator.Contains:
                            if (x.Contains(y))
                                return true;

                            return false;
                        case FilterOperator.DoesNotContain:
                            if (!x.Contains(y))
                                return true;

                            return false;
                        case FilterOperator.Matches:
                            // The filter value is the pattern. For example, "Error 42" matches
                            // \d+. A malformed pattern throws ArgumentException.
                            if (Regex.IsMatch(x, y))
                                return true;

                            return false;
                        case FilterOperator.DoesNotMatch:
                            if (!Regex.IsMatch(x, y))
                                return true;

                            return false;
                        case FilterOperator.StartsWith:
                            if (x.StartsWith(y))
                                return true;

                            return false;
                        case FilterOperator.EndsWith:
                            if (x.EndsWith(y))
                                return true;

                            return false;
                    }
                }
            }

            return true;
        }

        private readonly ValueConverter _valueConverter = new ValueConverter();

        /// <summary>
        /// Number of distinct filter names. DataSetFilter treats 0 as "no filtering".
        /// </summary>
        public int Count
        {
            get { return _filters.Count; }
        }
    }
}
