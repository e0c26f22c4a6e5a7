/*
 * Turns activity filter criteria into one PowerShell condition string over the pipeline variable
 * $_, with one parenthesized clause per criterion, joined by " -and ". The output bindings supply
 * two lookups keyed by display name: the PowerShell property name and the property type. Both are
 * built lazily from the same bindings. For each criterion, the property type chooses the value
 * syntax and the relation chooses a case-sensitive operator. String values get backtick escapes so
 * they stay literal inside the generated double-quoted PowerShell strings.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using Evmeto.Common.PowerShellFramework.Bind;
using Microsoft.SystemCenter.Orchestrator.Integration;

namespace Evmeto.Common.PowerShellFramework.Context
{
    public class FilterBuilder
    {
        /// <summary>
        /// Compared against the lower-cased filter value, so "$NULL" and "$Null" also count, and
        /// emitted as PowerShell's literal null.
        /// </summary>
        private const string NullToken = "$null";
        /// <summary>
        /// Only the DisplayName, PropertyName and PropertyType of each binding are used;
        /// ToDictionary throws if two bindings share a DisplayName.
        /// </summary>
        private readonly IEnumerable<OutputBinding> _outputBindings;
        /// <summary>
        /// Built on first use of ValueTypes and reused afterwards, so the bindings are read at most
        /// once for it.
        /// </summary>
        private IDictionary<String, Type> _valueTypes;
        private IDictionary<String, String> _internalNames;

        public static FilterBuilder Instance(IEnumerable<OutputBinding> outputBindings)
            => new FilterBuilder(outputBindings);

        protected FilterBuilder(IEnumerable<OutputBinding> outputBindings)
        {
            _outputBindings = outputBindings;
        }

        /// <summary>
        /// Example: a criterion named "Status", bound to property "State" of type string, with
        /// relation EqualTo and value abc, gives ($_.State -ceq "abc"). Any later clause is
        /// appended with a leading " -and ". No matching criteria gives an empty string.
        /// </summary>
        public string Build(IEnumerable<IFilterCriteria> activityFilters)
        {
            string builtFilters = string.Empty;

            foreach (IFilterCriteria activityFilter in activityFilters)
            {
                // Criteria with no matching binding are skipped silently. Both dictionaries come
                // from the same bindings, so the lookups below find the name and their throws are
                // not reached from here.
                if (!InternalNames.Keys.Contains(activityFilter.Name))
                {
                    continue;
                }

                // Decided from the text built so far, so only the first appended clause has no
                // separator, even if earlier criteria were skipped.
                string filterSeparator = GetFilterSeparator(builtFilters);
                string internalName = GetInternalName(activityFilter);
                Type type = GetValueType(activityFilter);
                string filterOperator = GetOperator(activityFilter, type);
                string filterValue = GetFilterValue(activityFilter, type);

                builtFilters += string.Format(CultureInfo.InvariantCulture, "{0}({1} {2} {3})", filterSeparator, internalName, filterOperator, filterValue);
            }

            return builtFilters;
        }

        protected virtual string GetFilterSeparator(string filters)
        {
            string filterSeparator = string.Empty;

            if (!string.IsNullOrEmpty(filters))
            {
                filterSeparator = " -and ";
            }

            return filterSeparator;
        }

        protected virtual Type GetValueType(IFilterCriteria activityFilter)
        {
            string propertyName = activityFilter.Name;

            if (!ValueTypes.Keys.Contains(propertyName))
            {
                throw ExceptionFactory.InvalidFilterPropertyName(propertyName);
            }

            return ValueTypes[propertyName];
        }

        protected virtual string GetInternalName(IFilterCriteria activityFilter)
        {
            string propertyName = activityFilter.Name;

            if (!InternalNames.Keys.Contains(propertyName))
            {
                throw ExceptionFactory.InvalidFilterPropertyName(propertyName);
            }

            // With the default format, PropertyName "State" becomes "$_.State".
            return string.Format(CultureInfo.InvariantCulture, InternalNameFormat, InternalNames[propertyName]);
        }

        /// <summary>
        /// Overridable pattern whose {0} receives the binding's PropertyName.
        /// </summary>
        protected virtual string InternalNameFormat
        {
            get { return "$_.{0}"; }
        }

        /// <summary>
        /// The value is read as a string first. A null value or "$null" in any case returns $null
        /// before the type check runs, so a null filter works for every type.
        /// </summary>
        protected virtual string GetFilterValue(IFilterCriteria activityFilter, Type type)
        {
            var value = GetFilterValue<string>(activityFilter);

            if (value == null || value.ToLower() == NullToken)
            {
                return NullToken;
            }

            // Runs only for non-null values and is not applied to string or non-generic
            // IEnumerable types.
            VerifyValueType(activityFilter, type);
          
            // Numeric values, including the int-collection type, are emitted unquoted so
            // PowerShell reads them as number literals.
            if (type == typeof (Int32)) 
            {
                return value;
            }
            if (type == typeof(IEnumerable<int>))
            {
                return value;
            }
            if (type == typeof(UInt32)) 
            {
                return value;
            }
            if (type == typeof(Int64)) 
            {
                return value;
            }
            if (type == typeof(UInt64)) 
            {
                return value;
            }
            if (type == typeof(Boolean)) 
            {
                // For example, "True" becomes "$true", a PowerShell boolean variable.
                return string.Format(CultureInfo.InvariantCulture, "${0}", value.ToLower());
            }
            if (type == typeof(DateTime)) 
            {
                // The date text is parsed at run time inside PowerShell rather than here.
                return string.Format(CultureInfo.InvariantCulture, "[System.DateTime]::Parse(\"{0}\")", value);
            }
            if (type == typeof(TimeSpan)) 
            {
                return string.Format(CultureInfo.InvariantCulture, "[System.TimeSpan]::Parse(\"{0}\")", value);
            }
            if (type == typeof(String)) 
            {
                // Wildcard relations add * around the value for -cLike. For example, StartsWith
                // with a*b gives "a``*b*": the escaped star matches literally and only the
                // trailing one is a wildcard.
                switch (activityFilter.Relation)
                {
                    case Relation.StartsWith:
                        return string.Format(CultureInfo.InvariantCulture, "\"{0}*\"", this.EscapeSpecialWildcardChars(value));
                    case Relation.EndsWith:
                        return string.Format(CultureInfo.InvariantCulture, "\"*{0}\"", this.EscapeSpecialWildcardChars(value));
                    case Relation.Contains:
                    case Relation.DoesNotContain:
                        return string.Format(CultureInfo.InvariantCulture, "\"*{0}*\"", this.EscapeSpecialWildcardChars(value));
                    default:
                        // Relations without a wildcard get only the string escapes, so *, ? and
                        // brackets stay as typed.
                        return string.Format(CultureInfo.InvariantCulture, "\"{0}\"", EscapeSpecialStringChars(value));
                }
            }
            if (type == typeof(IEnumerable<string>))
            {
                // Compared with -cContains or -cNotContains against the collection, so the value
                // is one quoted element.
                return string.Format(CultureInfo.InvariantCulture, "\"{0}\"", EscapeSpecialStringChars(value));
            }

            // Any other type is inserted as raw text.
            return value;
        }

        private string EscapeSpecialWildcardChars(string value)
        {
            // String escaping runs first so that it does not double the backticks added for the
            // wildcard characters.
            return EscapeSpecialStringChars(value)
                .Replace("[", "``[")
                .Replace("]", "``]")
                .Replace("?", "``?")
                .Replace("*", "``*");
        }

        private static string EscapeSpecialStringChars(string value)
        {
            // The backtick is doubled first; otherwise the backticks inserted for " and $ would be
            // doubled too. For example, a"b$ becomes a`"b`$.
            return value
                .Replace("`", "``")
                .Replace("\"", "`\"")
                .Replace("$", "`$");
        }

        protected virtual string GetOperator(IFilterCriteria activityFilter, Type type)
        {
            // Every operator is the case-sensitive c-form. Before/After share the
            // less-than/greater-than operators with the numeric relations. Any relation not listed
            // throws.
            switch (activityFilter.Relation) 
            {
                case Relation.EqualTo:
                    return "-ceq";
                case Relation.DoesNotEqual:
                    return "-cne";
                case Relation.IsLessThan:
                case Relation.IsBefore:
                    return "-clt";
                case Relation.IsLessThanOrEqualTo:
                    return "-cle";
                case Relation.IsGreaterThan:
                case Relation.IsAfter:
                    return "-cgt";
                case Relation.IsGreaterThanOrEqualTo:
                    return "-cge";
                case Relation.Matches:
                    return "-cMatch";
                case Relation.DoesNotMatch:
                    return "-cNotMatch";
                case Relation.StartsWith:
                case Relation.EndsWith:
                    return "-cLike";
                case Relation.Contains:
                    // String properties test substrings with -cLike plus the * wrapping from
                    // GetFilterValue; other types test collection membership.
                    return type == typeof(String) ? "-cLike" : "-cContains";
                case Relation.DoesNotContain:
                    return type == typeof(String) ? "-cNotLike" : "-cNotContains";
                default:
                    throw ExceptionFactory.UnsupportedRelationException(activityFilter.Relation);
            }
        }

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

        private static T GetFilterValue<T>(IFilterCriteria activityFilter)
        {
            return activityFilter.Value.GetValue<T>();
        }

        private static void VerifyValueType(IFilterCriteria activityFilter, Type type)
        {
            if (type == typeof(String))
            {
                return;
            }

            // Only exactly the non-generic IEnumerable type is skipped; IEnumerable<string> and
            // IEnumerable<int> are still converted.
            if (type == typeof(System.Collections.IEnumerable))
            {
                return;
            }

            // The result is discarded; the call matters only for what the conversion does, such as
            // raising an error.
            activityFilter.Value.GetValue(type);
        }
    }
}
