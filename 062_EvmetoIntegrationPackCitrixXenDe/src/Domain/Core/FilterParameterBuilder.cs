/*
 * Turns a set of activity filter criteria into one PowerShell script-block filter string. The
 * output bindings map each criterion's display name to the cmdlet property name and to the
 * property's value type. Build walks the criteria in order. For each one it looks up the name and
 * type, picks a comparison operator from the relation and the type, and formats the value as a
 * literal. The clauses are joined with -and and wrapped in braces. Both lookup dictionaries are
 * built lazily from the same bindings on first use and reused for the life of the builder, and an
 * unknown criterion name or an unsupported relation throws.
 */
using Microsoft.SystemCenter.Orchestrator.Integration;
using Evmeto.IntegrationPack.Citrix.XenDesktop.Domain.Interface;

using System;
using System.Globalization;
using System.Collections.Generic;
using System.Linq;

namespace Evmeto.IntegrationPack.Citrix.XenDesktop.Domain.Core
{
    public class FilterParameterBuilder
    {
        /// <summary>
        /// Read once by each lookup property; ToDictionary throws if two bindings share a
        /// DisplayName.
        /// </summary>
        private readonly IEnumerable<OutputBinding> _outputBindings;
        /// <summary>
        /// Null until ValueTypes first builds it; InternalNames follows the same pattern.
        /// </summary>
        private IDictionary<string, Type> _valueTypes = null;
        private IDictionary<string, string> _internalNames = null;

        public FilterParameterBuilder(IEnumerable<OutputBinding> outputBindings)
        {
            _outputBindings = outputBindings;
        }

        /// <summary>
        /// Example: a string criterion whose binding maps to MachineName, with relation
        /// EqualsWildcardRight and value ab, gives (MachineName -like "ab*"). A second criterion
        /// appends " -and (...)", and the result becomes { (...) -and (...) }.
        /// </summary>
        public string Build(IEnumerable<IFilterCriteria> activityFilters)
        {
            string filterStatement = string.Empty;

            foreach (IFilterCriteria criteria in activityFilters)
            {
                // The separator depends only on whether anything has been appended yet, so the
                // first clause gets none.
                string filterSeparator = GetFilterSeparator(filterStatement);
                // An unknown name throws here, before the type, operator or value are computed.
                string internalName = GetInternalName(criteria);
                Type valueType = GetValueType(criteria);
                string operation = GetOperator(criteria, valueType);
                string filterValue = GetFilterValue(criteria, valueType);

                filterStatement += String.Format(CultureInfo.InvariantCulture, "{0}({1} {2} {3})", filterSeparator, internalName, operation, filterValue);
            }

            // With no criteria the empty string is returned unwrapped, so no empty braces are
            // produced.
            if (!String.IsNullOrEmpty(filterStatement))
            {
                filterStatement = String.Format(CultureInfo.InvariantCulture, "{{ {0} }}", filterStatement);
            }

            return filterStatement;
        }

        private static string GetFilterSeparator(string filters)
        {
            string filterSeparator = string.Empty;
            if (!String.IsNullOrEmpty(filters))
            {
                filterSeparator = " -and ";
            }
            return filterSeparator;
        }

        private Type GetValueType(IFilterCriteria activityFilter)
        {
            string filterName = activityFilter.Name;
            if (!ValueTypes.Keys.Contains(filterName))
            {
                throw ExceptionFactory.InvalidFilterPropertyName(filterName);
            }
            return ValueTypes[filterName];
        }

        private string GetInternalName(IFilterCriteria activityFilter)
        {
            string filterName = activityFilter.Name;
            if (!InternalNames.Keys.Contains(filterName))
            {
                throw ExceptionFactory.InvalidFilterPropertyName(filterName);
            }
            return InternalNames[filterName];
        }

        /// <summary>
        /// Add quotes to the criteria value for string criteria, and convert int/bool values to a PowerShell-consumable form
        /// as needed.
        /// </summary>
        /// <param name="activityFilter"></param>
        /// <returns></returns>
        private static string GetFilterValue(IFilterCriteria activityFilter, Type type)
        {
            // The raw text is read first so that $null can be matched in any letter case; int and
            // bool are then read again through the typed conversion.
            string value = GetFilterValue<string>(activityFilter);

            // If the value is set to $null then do not quote this
            if (value.ToLower() == "$null")
            {
                return "$null";
            }
            else if (type == typeof(int) || type == typeof(int[]))
            {
                // int and int[] both read a single int and print it unquoted, so 5 becomes 5.
                value = string.Format(CultureInfo.InvariantCulture, "{0}", GetFilterValue<int>(activityFilter));
            }
            else if (type == typeof(bool))
            {
                // A bool becomes a PowerShell automatic variable, so true becomes $true.
                value = String.Format(CultureInfo.InvariantCulture, "${0}", GetFilterValue<bool>(activityFilter).ToString().ToLower());
            }
            else if (type == typeof(System.Collections.IEnumerable))
            {
                // Enumerable and DateTime values are escaped and quoted, but they get no wildcard
                // handling.
                value = String.Format(CultureInfo.InvariantCulture, @"""{0}""", EscapeFilterString(value));
            }
            else if (type == typeof(DateTime))
            {
                value = String.Format(CultureInfo.InvariantCulture, @"""{0}""", EscapeFilterString(value));
            }
            else
            {
                // String and all other remaining types are escaped, given stars that suit the
                // -like operator GetOperator returns for the relation, and then quoted.
                value = EscapeFilterString(value);

                // fudge for wildcads
                switch (activityFilter.Relation)
                {
                    case Relation.EqualsWildcardRight:
                        {
                            value = value + "*";
                        }
                        break;

                    case Relation.EqualsWildcardLeft:
                        {
                            value = "*" + value;
                        }
                        break;

                    case Relation.Contains:
                    case Relation.DoesNotContain:
                        {
                            // Only string values get surrounding stars, so Contains with ab gives
                            // "*ab*" for -like; other types stay bare for -contains.
                            value = (type == typeof(string)) ? "*" + value + "*" : value;
                        }
                        break;
                }

                value = String.Format(CultureInfo.InvariantCulture, @"""{0}""", value);
            }

            return value;
        }

        /// <summary>
        /// Escapes characters that would otherwise end or alter a double-quoted filter string.
        /// </summary>
        /// <param name="value"></param>
        /// <returns></returns>
        private static string EscapeFilterString(string value)
        {
            if (String.IsNullOrEmpty(value))
            {
                return value;
            }
            // Backticks are doubled first, so the backticks added before quotes and dollars are
            // not doubled again; for example, a"b$c becomes a`"b`$c.
            return value.Replace("`", "``").Replace("\"", "`\"").Replace("$", "`$");
        }

        /// <summary>
        /// Return the PowerShell comparison operator for the filter relation and value type.
        /// </summary>
        /// <param name="activityFilter"></param>
        /// <param name="type"></param>
        /// <returns></returns>
        private static string GetOperator(IFilterCriteria activityFilter, Type type)
        {
            // Only Contains and DoesNotContain depend on the type; every relation not listed here
            // throws.
            switch (activityFilter.Relation)
            {
                case Relation.Equals:
                    return "-eq";

                case Relation.DoesNotEqual:
                    return "-ne";

                case Relation.LessThan:
                    return "-lt";

                case Relation.LessThanOrEquals:
                    return "-le";

                case Relation.GreaterThan:
                    return "-gt";

                case Relation.GreaterThanOrEquals:
                    return "-ge";

                case Relation.EqualsWildcard:
                case Relation.EqualsWildcardLeft:
                case Relation.EqualsWildcardRight:
                    return "-like";

                case Relation.NotEqualsWildcard:
                    return "-notlike";

                case Relation.Contains:
                    return (type == typeof(string)) ? "-like" : "-contains";

                case Relation.DoesNotContain:
                    return (type == typeof(string)) ? "-notlike" : "-notcontains";

                default:
                    throw ExceptionFactory.UnsupportedRelationException(activityFilter.Relation);
            }
        }

        /// <summary>
        /// Maps each binding's display name to its PropertyType.
        /// </summary>
        private IDictionary<string, Type> ValueTypes
        {
            get
            {
                if (_valueTypes == null)
                {
                    _valueTypes = _outputBindings.ToDictionary(x => x.DisplayName, x => x.PropertyType);
                }

                return _valueTypes;
            }
        }

        /// <summary>
        /// Maps each binding's display name to its PropertyName, the name used inside the filter.
        /// </summary>
        private IDictionary<string, string> InternalNames
        {
            get
            {
                if (_internalNames == null)
                {
                    _internalNames = _outputBindings.ToDictionary(x => x.DisplayName, x => x.PropertyName);
                }
                return _internalNames;
            }
        }

        /// <summary>
        /// Returns the filter criteria value converted to the requested type.
        /// </summary>
        /// <typeparam name="T"></typeparam>
        /// <param name="activityFilter"></param>
        /// <returns></returns>
        private static T GetFilterValue<T>(IFilterCriteria activityFilter)
        {
            return activityFilter.Value.GetValue<T>();
        }
    }
}
