using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Web;
using Evmeto.Common.Extensions;
using Evmeto.IntegrationPack.NagiosXi.Domain;
using Microsoft.SystemCenter.Orchestrator.Integration;

namespace Evmeto.IntegrationPack.NagiosXi.Service
{
    /// <summary>
    /// Turns activity filter criteria into "&amp;name=opvalue" query fragments. Subclasses supply
    /// the server-side name and the type that decides how each value is converted.
    /// </summary>
    public abstract class FilterBuilderRestApi : IFilterBuilder
    {
        /// <summary>
        /// Date values are not URL-encoded, so the '+' reaches the server as a raw character.
        /// </summary>
        public const string DateTimeFormat = "yyyy-MM-dd+HH.mm.ss";

        /// <summary>
        /// Equality has no prefix, so a filter reads "&amp;name=value". Not-equal reads
        /// "&amp;name=ne:value".
        /// </summary>
        public const string EQ = ""; // No operator required
        public const string NE = "ne:";
        public const string GTE = "gte:";
        public const string GT = "gt:";
        public const string LT = "lt:";
        public const string LTE = "lte:";
        public const string LKS = "lks:";
        public const string LKE = "lke:";
        public const string LKM = "lkm:";
        public const string NLKM = "nlkm:";
        public const string LK = "lk:";
        public const string NLK = "nlk:";
        public const string In = "in:";

        private readonly ICollection<string> _filterNames;

        private readonly IEnumerable<IFilterCriteria> _activityFilters;
        private readonly ICollection<IFilterCriteria> _postFilters = new List<IFilterCriteria>();
        private string _filters = string.Empty;

        /// <summary>
        /// Only punctuation listed here, plus letters and digits, passes Validate. Equality also
        /// allows ':' and '\'. Not-equal allows '\' but not ':'.
        /// </summary>
        private static readonly char[] ValidEqualsFilterChars = { ' ', '~', '`', '!', '@', '$', '%', '^', '*', '(', ')', '_', '-', '[', ']', '{', '}', '|', '.', '/', '?', '#', '+','\\', ':' };
        private static readonly char[] ValidNotEqualsFilterChars = { ' ', '~', '`', '!', '@', '$', '%', '^', '*', '(', ')', '_', '-', '[', ']', '{', '}', '|', '.', '/', '?', '#', '+', '\\' };
        /// <summary>
        /// Wildcard values get no plain ':' or '\'. A backslash is accepted only before '\', '%' or
        /// '_'.
        /// </summary>
        private static readonly char[] ValidWildcardFilterChars = { ' ', '~', '`', '!', '@', '$', '%', '^', '*', '(', ')', '_', '-', '[', ']', '{', '}', '|', '.', '/', '?', '#', '+' };

        public const char Backslash = '\\';
        public const char Percent = '%';
        public const char Underscore = '_';

        protected FilterBuilderRestApi(IEnumerable<IFilterCriteria> activityFilters)
        {
            _activityFilters = activityFilters;
            _filterNames = new List<string>();
        }

        protected abstract string GetInternalName(IFilterCriteria filterCriteria);
        protected abstract Type GetInternalType(IFilterCriteria filterCriteria);

        public ICollection<IFilterCriteria> PostFilters => _postFilters;

        /// <summary>
        /// Criteria are appended to _filters on every call, after anything added through AddFilter,
        /// so call once per builder. A second call runs each name through the duplicate check again
        /// and throws.
        /// </summary>
        public string BuildFilters()
        {
            // With no criteria, only the fragments from AddFilter are returned.
            if (_activityFilters == null)
            {
                return _filters;
            }
            if (!_activityFilters.Any())
            {
                return _filters;
            }
            foreach (var filterCriteria in _activityFilters)
            {
                var filter = BuildFilter(filterCriteria);

                _filters += filter;
            }

            return _filters;
        }

        protected virtual string BuildFilter(IFilterCriteria filterCriteria)
        {
            var internalName = GetInternalPropertyName(filterCriteria);
            var op = GetOperator(filterCriteria);
            var value = GetInternalValue(filterCriteria);

            return BuildFilter(internalName, op, value);
        }

        public void AddFilter(string filterName, string filterOperator, long value)
        {
            AddFilter(filterName,
                      filterOperator,
                      value.ToString(CultureInfo.InvariantCulture),
                      typeof(long));
        }

        public void AddFilter(string filterName, string filterOperator, string value)
        {
            AddFilter(filterName,
                filterOperator,
                value,
                typeof(string));
        }

        /// <summary>
        /// Names passed here go into the URL unencoded. Only criteria names are URL-encoded.
        /// </summary>
        public void AddFilter(string filterName, string filterOperator, string value, Type type)
        {
            _filters += BuildFilter(filterName,
                                    filterOperator,
                                    value,
                                    type);
        }

        /// <summary>
        /// Only string values are checked against the allowed characters and URL-encoded. Other
        /// types, such as long, are inserted as given.
        /// </summary>
        protected string BuildFilter(string filterName, string filterOperator, string value, Type type)
        {
            var internalValue = value;

            if (type == typeof(string))
            {
                Validate(filterName, filterOperator, value);

                internalValue = Encode(value);
            }

            return BuildFilter(filterName, filterOperator, internalValue);
        }

        /// <summary>
        /// A name may appear only once per builder, whatever the operator. Two bounds on the same
        /// field cannot both be expressed.
        /// </summary>
        private string BuildFilter(string filterName, string filterOperator, string value)
        {
            if (_filterNames.Contains(filterName))
                throw ExceptionFactory.DuplicateFilter(filterName);
            _filterNames.Add(filterName);

            return string.Format(CultureInfo.InvariantCulture, "&{0}={1}{2}", filterName, filterOperator, value);
        }

        /// <summary>
        /// Collects each distinct invalid character once, then throws a single error listing all of
        /// them. For example, an equality value "a&amp;b&amp;c" reports " &amp;".
        /// </summary>
        private static void Validate(string filterName, string filterOperator, string value)
        {
            var errors = string.Empty;
            var validChars = GetValidSpecialChars(filterOperator);
            var valueChArray = value.ToCharArray();
            var skipNext = false;

            for (var i = 0; i < valueChArray.Length; i++)
            {
                if (skipNext)
                {
                    skipNext = false;
                    continue;
                }

                var currentCh = valueChArray[i];

                if (char.IsLetterOrDigit(currentCh) ||
                    validChars.Contains(currentCh))
                    continue;

                // A valid escape such as "\%" also skips the escaped character. A trailing
                // backslash or "\&" counts as invalid.
                if (IsValidBackslash(filterOperator, currentCh, i, valueChArray, ref skipNext))
                    continue;

                if (!errors.Contains(currentCh)) errors = string.Concat(errors, " ", currentCh.ToString());
            }

            if (!errors.IsNullOrEmpty()) throw ExceptionFactory.InvalidFilterCharacters(filterName, errors);
        }

        private static bool IsValidBackslash(string filterOp, char currentCh, int i,
            IList<char> valueChArray, ref bool skipNext)
        {
            if (!IsWildcardOperator(filterOp) ||
                currentCh != Backslash)
            {
                return false;
            }

            if (i >= valueChArray.Count - 1)
            {
                return false;
            }

            var nextChar = valueChArray[i + 1];

            var validWildcard = (nextChar == Backslash || nextChar == Percent || nextChar == Underscore);

            if (!validWildcard)
            {
                return false;
            }

            skipNext = true;

            return true;
        }

        /// <summary>
        /// String values accept only wildcard, not-equal and equality operators. GT, LT and the
        /// other comparisons throw here.
        /// </summary>
        private static char[] GetValidSpecialChars(string stringFilterOperator)
        {
            if (IsWildcardOperator(stringFilterOperator))
            {
                return ValidWildcardFilterChars;
            }
            if (stringFilterOperator == NE)
            {
                return ValidNotEqualsFilterChars;
            }
            if (stringFilterOperator == EQ)
            {
                return ValidEqualsFilterChars;
            }

            throw ExceptionFactory.InvalidStringFilterOperator(stringFilterOperator);
        }

        private static bool IsWildcardOperator(string filterOperator)
        {
            return filterOperator == LKS ||
                   filterOperator == LKE ||
                   filterOperator == LKM ||
                   filterOperator == NLKM ||
                   filterOperator == LK ||
                   filterOperator == NLK;
        }


        private string GetInternalPropertyName(IFilterCriteria filterCriteria)
        {
            return HttpUtility.UrlEncode(GetInternalName(filterCriteria));
        }

        /// <summary>
        /// LKM and NLKM are never produced from a Relation. They are only reachable through
        /// AddFilter.
        /// </summary>
        protected static string GetOperator(IFilterCriteria filterCriteria)
        {
            switch (filterCriteria.Relation)
            {
                case Relation.EqualTo:
                    return EQ;
                case Relation.NotEqualTo:
                    return NE;
                case Relation.GreaterThan:
                    return GT;
                case Relation.GreaterThanOrEqualTo:
                    return GTE;
                case Relation.LessThan:
                    return LT;
                case Relation.LessThanOrEqualTo:
                    return LTE;
                case Relation.StartsWith:
                    return LKS;
                case Relation.EndsWith:
                    return LKE;
                case Relation.Contains:
                    return LK;
                case Relation.DoesNotContain:
                    return NLK;
                default:
                    throw ExceptionFactory.InvalidFilterRelation(filterCriteria.Relation);
            }
        }

        /// <summary>
        /// Booleans become "1" or "0". Dates use DateTimeFormat in the current culture and are not
        /// encoded. Enums are parsed by member name, or by a numeric string, and sent as their int
        /// value.
        /// </summary>
        protected virtual string GetInternalValue(IFilterCriteria filterCriteria)
        {
            var internalType = GetInternalType(filterCriteria);

            if (internalType == typeof(bool))
            {
                return filterCriteria.Value.AsBoolean() ? "1" : "0";
            }
            if (internalType == typeof(DateTime))
            {
                return filterCriteria.Value.AsDateTime().ToString(DateTimeFormat);
            }
            if (internalType.IsEnum)
            {
                // Enum.Parse is case-sensitive and throws for an unknown name. The (int) unbox
                // requires an int-backed enum.
                return ((int)Enum.Parse(internalType, filterCriteria.Value.AsString())).ToString(CultureInfo.InvariantCulture);
            }
            if (internalType == typeof(string))
            {
                // Errors name the criterion's display Name, not the internal name. Types that are
                // neither string nor special-cased are encoded without validation.
                Validate(filterCriteria.Name, GetOperator(filterCriteria), filterCriteria.Value.AsString());
            }

            return Encode(filterCriteria.Value.AsString());
        }

        private static string Encode(string value)
        {
            return HttpUtility.UrlEncode(value);
        }
    }
}
