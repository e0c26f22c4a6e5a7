// Stand-in for Windows PowerShell's engine: a filter function that a script defines as
// `filter NAME { if (EXPR) {$_} }` and that writes each object piped into it for which EXPR is true. EXPR is one or
// more terms `($_.Name OP VALUE)` joined by -and. OP is a case-sensitive comparison: -ceq -cne -clt -cle -cgt -cge
// -cMatch -cNotMatch -cLike -cNotLike -cContains -cNotContains. VALUE is a number, $true, $false, $null, a "string"
// (` escapes the next character) or [System.DateTime]::Parse("...") or [System.TimeSpan]::Parse("..."). Operators
// work as PowerShell's: a collection on the left keeps the elements that match (-cContains looks for an element
// equal to the right side), and the right side is converted to the type of the left one.
using System.Collections;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Text;
using System.Text.RegularExpressions;

namespace System.Management.Automation
{
    internal static class ScriptFilter
    {
        private static readonly Regex Definition = new Regex(
            @"^\s*filter\s+([\w-]+)\s*\{\s*if\s*\((.*)\)\s*\{\s*\$_\s*\}\s*\}\s*$", RegexOptions.Singleline | RegexOptions.IgnoreCase);

        private const string Text = "\"(?<text>(?:[^\"`]|`.)*)\"";

        private static readonly Regex Term = new Regex(
            @"\G\s*\(\s*\$_(?<path>(?:\.\w+)+)\s+-(?<op>c(?:eq|ne|lt|le|gt|ge|Match|NotMatch|Like|NotLike|Contains|NotContains))\s+(?:" + Text +
            @"|\$(?<constant>true|false|null)|\[System\.(?<type>DateTime|TimeSpan)\]::Parse\(\s*" + Text + @"\s*\)|(?<number>[-+]?\d+(?:\.\d+)?))\s*\)\s*(?:(?<and>-and)\s|$)",
            RegexOptions.Singleline | RegexOptions.IgnoreCase);

        /// <summary>Reads a filter definition; false when the script is something else.</summary>
        public static bool TryDefine(string script, out string name, out Func<object, bool> filter)
        {
            var definition = Definition.Match(script);
            name = definition.Groups[1].Value;
            filter = definition.Success ? Parse(definition.Groups[2].Value) : null;
            return definition.Success;
        }

        private static Func<object, bool> Parse(string expression)
        {
            var terms = new List<Func<object, object>>();
            Match term = null;
            do
            {
                term = Term.Match(expression, term == null ? 0 : term.Index + term.Length);
                if (!term.Success)
                    throw new RuntimeException($"Unexpected token in expression or statement: {expression}");
                terms.Add(Compile(term));
            }
            while (term.Groups["and"].Success);
            return item => terms.All(t => IsTrue(t(item)));
        }

        private static Func<object, object> Compile(Match term)
        {
            var path = term.Groups["path"].Value.Substring(1).Split('.');
            var op = term.Groups["op"].Value.ToLowerInvariant();
            var text = Regex.Replace(term.Groups["text"].Value, "`(.)", "$1", RegexOptions.Singleline);
            var type = term.Groups["type"].Value.ToLowerInvariant();
            var constant = term.Groups["constant"].Value.ToLowerInvariant();
            Func<object> right = () =>
                type == "datetime" ? DateTime.Parse(text)
                : type == "timespan" ? TimeSpan.Parse(text)
                : term.Groups["text"].Success ? text
                : constant != "" ? (constant == "null" ? null : (object)(constant == "true"))
                : Number(term.Groups["number"].Value);
            return item =>
            {
                var left = path.Aggregate(item, (owner, name) => owner == null ? null : PSObject.AsPSObject(owner).Properties[name]?.Value);
                var value = right();
                if (op == "ccontains" || op == "cnotcontains")
                    return Elements(left).Any(e => Equal(e, value)) == (op == "ccontains");
                Func<object, bool> test;
                switch (op)
                {
                    case "ceq": test = e => Equal(e, value); break;
                    case "cne": test = e => !Equal(e, value); break;
                    case "clt": test = e => Compare(e, value) < 0; break;
                    case "cle": test = e => Compare(e, value) <= 0; break;
                    case "cgt": test = e => Compare(e, value) > 0; break;
                    case "cge": test = e => Compare(e, value) >= 0; break;
                    case "cmatch": test = e => Regex.IsMatch(ToText(e), ToText(value)); break;
                    case "cnotmatch": test = e => !Regex.IsMatch(ToText(e), ToText(value)); break;
                    case "clike": test = e => Wildcard(ToText(value)).IsMatch(ToText(e)); break;
                    default: test = e => !Wildcard(ToText(value)).IsMatch(ToText(e)); break;
                }
                return IsCollection(Unwrap(left)) ? (object)Elements(left).Where(test).ToList() : test(Unwrap(left));
            };
        }

        private static object Number(string text) =>
            text.Contains(".") ? double.Parse(text, CultureInfo.InvariantCulture)
            : int.TryParse(text, NumberStyles.Integer, CultureInfo.InvariantCulture, out var small) ? small
            : long.TryParse(text, NumberStyles.Integer, CultureInfo.InvariantCulture, out var large) ? large
            : decimal.TryParse(text, NumberStyles.Integer, CultureInfo.InvariantCulture, out var huge) ? (object)huge
            : double.Parse(text, CultureInfo.InvariantCulture);

        private static object Unwrap(object value) => value is PSObject wrapped ? wrapped.BaseObject : value;

        private static bool IsCollection(object value) => value is IEnumerable && !(value is string) && !(value is IDictionary);

        private static IEnumerable<object> Elements(object value) =>
            IsCollection(Unwrap(value)) ? ((IEnumerable)Unwrap(value)).Cast<object>().Select(Unwrap) : new[] { Unwrap(value) };

        private static bool IsNumber(object value) => value is decimal || value != null && value.GetType().IsPrimitive && !(value is bool) && !(value is char);

        private static int CompareNumbers(object left, object right) =>
            left is double || left is float || right is double || right is float
                ? Convert.ToDouble(left, CultureInfo.InvariantCulture).CompareTo(Convert.ToDouble(right, CultureInfo.InvariantCulture))
                : Convert.ToDecimal(left, CultureInfo.InvariantCulture).CompareTo(Convert.ToDecimal(right, CultureInfo.InvariantCulture));

        private static string ToText(object value) => value == null ? string.Empty : value as string ?? Convert.ToString(value, CultureInfo.InvariantCulture);

        private static int CompareText(string left, object right) => CultureInfo.InvariantCulture.CompareInfo.Compare(left, ToText(right), CompareOptions.None);

        private static bool IsTrue(object value) =>
            value is bool flag ? flag
            : value is string text ? text.Length > 0
            : IsNumber(value) ? CompareNumbers(value, 0) != 0
            : value is IList list ? list.Count > 1 || list.Count == 1 && IsTrue(list[0])
            : value != null;

        private static bool Equal(object left, object right)
        {
            if (left == null || right == null)
                return left == right;
            if (left is string text)
                return CompareText(text, right) == 0;
            if (left is bool flag)
                return flag == IsTrue(right);
            if (IsNumber(left) && IsNumber(right))
                return CompareNumbers(left, right) == 0;
            return left.Equals(right) || LanguagePrimitives.TryConvertTo(right, left.GetType(), out var converted) && left.Equals(converted);
        }

        /// <summary>$null is less than anything but a negative number.</summary>
        private static int Compare(object left, object right)
        {
            if (left == null || right == null)
                return left == right ? 0 : left == null ? (IsNumber(right) && CompareNumbers(right, 0) < 0 ? 1 : -1) : (IsNumber(left) && CompareNumbers(left, 0) < 0 ? -1 : 1);
            if (left is string text)
                return CompareText(text, right);
            if (IsNumber(left) && IsNumber(right))
                return CompareNumbers(left, right);
            if (left is IComparable comparable && LanguagePrimitives.TryConvertTo(right, left.GetType(), out var converted))
                return comparable.CompareTo(converted);
            throw new RuntimeException($"Cannot compare \"{left}\" to \"{right}\" because the objects are not the same type or the object \"{left}\" does not implement \"IComparable\".");
        }

        /// <summary>A -like pattern as a regular expression: * any text, ? one character, [a-z] one of a set, ` escapes.</summary>
        private static Regex Wildcard(string pattern)
        {
            var regex = new StringBuilder("^");
            var set = false;
            for (var i = 0; i < pattern.Length; i++)
            {
                var c = pattern[i];
                var literal = c == '`' && i + 1 < pattern.Length;
                if (literal)
                    c = pattern[++i];
                if (!literal && !set && (c == '*' || c == '?'))
                    regex.Append(c == '*' ? ".*" : ".");
                else if (!literal && (set ? c == ']' || c == '-' : c == '['))
                {
                    set = set ? c == '-' : true;
                    regex.Append(c);
                }
                else
                    regex.Append(char.IsLetterOrDigit(c) || c == '_' ? c.ToString() : "\\" + c);
            }
            if (set)
                throw new RuntimeException($"The specified wildcard character pattern is not valid: {pattern}");
            return new Regex(regex.Append('$').ToString(), RegexOptions.Singleline);
        }
    }
}
