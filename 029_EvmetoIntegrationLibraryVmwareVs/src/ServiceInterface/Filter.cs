/*
 * Turns a value and an operator into a regular expression string for filtering on a named
 * property. The value is first turned into text according to the declared type (string, bool,
 * integer types or managed object reference). Its regex special characters are then escaped, and
 * the result is wrapped in an operator-specific pattern that forces case-sensitive matching with
 * (?-i). The Matches operator skips escaping and uses the text as the pattern. An implicit
 * conversion lets a Filter be used wherever a string is expected.
 */
using System;
using System.Globalization;
using Evmeto.IntegrationLibrary.Vmware.Vsphere.Service;

namespace Evmeto.IntegrationLibrary.Vmware.Vsphere.ServiceInterface
{
    public class Filter
    {
        private readonly Operator _op;
        private readonly object _value;
        private readonly Type _type;
        /// <summary>
        /// Each of these characters gets a backslash in front. Backslash comes first, so the
        /// backslashes added for later characters are not escaped a second time.
        /// </summary>
        private const string RegexSpecialChars = "\\[^$.|?*+(){}";

        public enum Operator
        {
            Eq,
            NotEq,
            Contains,
            NotContains,
            StartsWith,
            EndsWith,
            Matches
        }

        /// <summary>
        /// The type argument, not the value's runtime type, picks the conversion; for example, the
        /// string "42" with type int goes through integer parsing.
        /// </summary>
        public Filter(string name, Operator op, object value, Type type)
        {
            Name = name;
            _op = op;
            _value = value;
            _type = type;
        }

        public string Name { get; }

        public static implicit operator string(Filter filter)
        {
            // A null Filter converts to null instead of throwing.
            return filter?.Build();
        }

        public string Build()
        {
            return FormatRegex(FilterValue);
        }

        /// <summary>
        /// The type must equal one of the listed Type objects exactly; any other type, such as
        /// double, throws.
        /// </summary>
        private string FilterValue
        {
            get
            {
                if (_type == typeof(string))
                {
                    return StringFilterValue(_value);
                }

                if (_type == typeof(bool) ||
                    _type == typeof(bool?))
                {
                    return BoolFilterValue(_value);

                }

                if (_type == typeof(MoRef))
                {
                    return MoRefFilterValue(_value);
                }

                if (_type == typeof(int) ||
                    _type == typeof(long) ||
                    _type == typeof(short) ||
                    _type == typeof(int?) ||
                    _type == typeof(long?) ||
                    _type == typeof(short?))
                {
                    return IntFilterValue(_value);
                }

                throw new VsphereServiceException("Filter type " + _type.Name + " is not supported");
            }
        }

        private static string StringFilterValue(object value)
        {
            if (value == null)
            {
                return null;
            }

            return value.ToString();
        }

        private static string BoolFilterValue(object value)
        {
            if (value == null)
            {
                return null;
            }

            if (value is bool)
            {
                return ((bool)value).ToString();
            }

            var str = value as string;
            if (str != null)
            {
                // Text is parsed and rewritten in bool.ToString form, so "true" becomes "True".
                // Empty text passes through unchanged, and text that does not parse throws from
                // bool.Parse.
                return str.IsNullOrEmpty() ? str : bool.Parse(str).ToString();
            }

            throw new VsphereServiceException("Invalid bool filter value type " + value.GetType().Name);
        }

        private static string MoRefFilterValue(object value)
        {
            // Unlike the other types, a null or empty reference is an error rather than a null
            // result.
            if (value == null || value.ToString().IsNullOrEmpty())
            {
                throw new VsphereServiceException("ManagedObjectReference filter value must be specified.");
            }

            var name = value as string;
            if (name != null)
            {
                // A string is parsed with MoRef.FromStr, and only its Value is used.
                return MoRef.FromStr(name).Value;
            }

            var mor = value as MoRef;
            if (mor != null)
            {
                return mor.Value;
            }

            var moRef = value as VMware.Vim.ManagedObjectReference;
            if (moRef != null)
            {
                return moRef.Value;
            }

            throw new VsphereServiceException("Invalid ManagedObjectReference filter value type " + value.GetType().Name);
        }

        private static string IntFilterValue(object value)
        {
            if (value == null)
            {
                return null;
            }

            var str = value as string;
            if (str != null)
            {
                // The text is parsed and printed again, so "007" becomes "7"; text that is not a
                // whole number within long range throws.
                return long.Parse(str).ToString();
            }

            // Only boxed short, int and long are accepted; a value of another numeric type, such
            // as byte, throws.
            if (value is short || value is int || value is long)
            {
                return value.ToString();
            }

            throw new VsphereServiceException("Invalid int filter value type " + value.GetType().Name);
        }

        private string FormatRegex(string value)
        {
            // A null value stays null, and string.Format turns it into empty text, so Eq on a null
            // value gives "^(?-i)$", which matches only empty text.
            string escapedValue = EscapeRegexSpecialChars(value);

            switch (_op)
            {
                case Operator.Eq:
                    return FormatRegexEq(escapedValue);
                case Operator.NotEq:
                    return FormatRegexNotEq(escapedValue);
                case Operator.Contains:
                    return FormatRegexContains(escapedValue);
                case Operator.NotContains:
                    return FormatRegexNotContains(escapedValue);
                case Operator.StartsWith:
                    return FormatRegexStartsWith(escapedValue);
                case Operator.EndsWith:
                    return FormatRegexEndsWith(escapedValue);
                case Operator.Matches:
                    // The text is used without escaping, so it acts as a regular expression
                    // written by the caller.
                    return value;
                default:
                    throw new VsphereServiceException($"Invalid filter operator {_op}");
            }
        }

        private static string EscapeRegexSpecialChars(string value)
        {
            if (value.IsNullOrEmpty())
            {
                return value;
            }

            string escapedValue = value;
            foreach (var item in RegexSpecialChars)
            {
                escapedValue = escapedValue.Replace(item.ToString(), $"\\{item}");
            }
            return escapedValue;
        }

        private static string FormatRegexEq(string value)
        {
            // Example: "a.b" becomes "^(?-i)a\.b$", which matches only that exact text.
            return string.Format(CultureInfo.InvariantCulture, "^(?-i){0}$", value);
        }

        private static string FormatRegexNotEq(string value)
        {
            // The lookahead at the start rejects only text that equals the value in full. Example:
            // "vm1" gives "^(?-i)(?!vm1$)", which matches "vm10" but not "vm1".
            return string.Format(CultureInfo.InvariantCulture, "^(?-i)(?!{0}$)", value);
        }

        private static string FormatRegexContains(string value)
        {
            return string.Format(CultureInfo.InvariantCulture, "(?-i){0}", value);
        }

        private static string FormatRegexNotContains(string value)
        {
            // Checks at each character that the value does not begin there, across the whole text.
            // Example: "b" rejects "abc" and accepts "acd".
            return string.Format(CultureInfo.InvariantCulture, "^(?-i)((?!{0}).)*$", value);
        }

        private static string FormatRegexStartsWith(string value)
        {
            return string.Format(CultureInfo.InvariantCulture, "^(?-i){0}", value);
        }

        private static string FormatRegexEndsWith(string value)
        {
            return string.Format(CultureInfo.InvariantCulture, "(?-i){0}$", value);
        }
    }
}
