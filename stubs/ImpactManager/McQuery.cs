// Part of the Impact Manager stand-in: the MC query language as the pack sends it, parsed and evaluated on
// an event's slots. select ALL format BAROC from CLASS [where [ condition ]] END, where a condition joins with
// AND, OR, NOT and parentheses: $THIS.slot ==, !=, <, <=, >, >= or matches a value, has_substring(...) and
// listmember(...). A value is a quoted string, a number, a [list] or another $THIS.slot.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Text.RegularExpressions;

namespace ImpactManager.Server
{
    public class McQuery
    {
        static readonly Regex Select = new Regex(@"^\s*select\s+ALL\s+format\s+BAROC\s+from\s+(\w+)\s*(?:where\s*\[(.*)\])?\s*END\s*$", RegexOptions.Singleline);
        static readonly Regex Token = new Regex(@"\s*('(?:[^']*)'|\$THIS\.\w+|-?\d+(?:\.\d+)?|==|!=|<=|>=|<|>|[()\[\],]|\w+)");

        readonly List<string> _tokens;
        int _pos;
        Func<IDictionary<string, object>, bool> _condition = _ => true;

        public string Class { get; private set; }

        McQuery(string condition)
        {
            _tokens = new List<string>();
            var at = 0;
            while (at < condition.Length && condition.Substring(at).Trim().Length > 0)
            {
                var m = Token.Match(condition, at);
                if (!m.Success || m.Index != at) throw new FormatException($"Bad query near: {condition.Substring(at)}");
                _tokens.Add(m.Groups[1].Value);
                at += m.Length;
            }
        }

        public static McQuery Parse(string query)
        {
            var m = Select.Match(query ?? "");
            if (!m.Success) throw new FormatException($"Bad query: {query}");
            var q = new McQuery(m.Groups[2].Value) { Class = m.Groups[1].Value };
            if (q._tokens.Count > 0)
            {
                q._condition = q.Or();
                if (q._pos != q._tokens.Count) throw new FormatException($"Bad query near: {q._tokens[q._pos]}");
            }
            return q;
        }

        public bool Matches(IDictionary<string, object> slots) { return _condition(slots); }

        string Peek => _pos < _tokens.Count ? _tokens[_pos] : null;
        string Next() { return _pos < _tokens.Count ? _tokens[_pos++] : throw new FormatException("Query ends early."); }
        void Expect(string t) { if (Next() != t) throw new FormatException($"Expected {t} in query."); }

        Func<IDictionary<string, object>, bool> Or()
        {
            var left = And();
            while (Peek == "OR") { Next(); var l = left; var r = And(); left = s => l(s) || r(s); }
            return left;
        }

        Func<IDictionary<string, object>, bool> And()
        {
            var left = Unary();
            while (Peek == "AND") { Next(); var l = left; var r = Unary(); left = s => l(s) && r(s); }
            return left;
        }

        Func<IDictionary<string, object>, bool> Unary()
        {
            if (Peek == "NOT") { Next(); var inner = Unary(); return s => !inner(s); }
            if (Peek == "(") { Next(); var inner = Or(); Expect(")"); return inner; }
            if (Peek == "has_substring" || Peek == "listmember")
            {
                var fn = Next();
                Expect("(");
                var slot = Operand();
                Expect(",");
                var value = Operand();
                Expect(")");
                if (fn == "has_substring") return s => Text(slot(s)).Contains(Text(value(s)));
                return s => slot(s) is IEnumerable list && !(slot(s) is string) && list.Cast<object>().Any(x => Compare(x, value(s)) == 0);
            }
            var left = Operand();
            var op = Next();
            var right = Operand();
            switch (op)
            {
                case "==": return s => Compare(left(s), right(s)) == 0;
                case "!=": return s => Compare(left(s), right(s)) != 0;
                case "<": return s => Compare(left(s), right(s)) < 0;
                case "<=": return s => Compare(left(s), right(s)) <= 0;
                case ">": return s => Compare(left(s), right(s)) > 0;
                case ">=": return s => Compare(left(s), right(s)) >= 0;
                case "matches": return s => Pattern(Text(right(s))).IsMatch(Text(left(s)));
                default: throw new FormatException($"Unknown relation {op} in query.");
            }
        }

        Func<IDictionary<string, object>, object> Operand()
        {
            var t = Next();
            if (t.StartsWith("$THIS.", StringComparison.Ordinal))
            {
                var name = t.Substring(6);
                return s => s.TryGetValue(name, out var v) ? v : throw new InvalidOperationException($"Slot {name} is not defined.");
            }
            if (t.StartsWith("'", StringComparison.Ordinal)) { var text = t.Trim('\''); return _ => text; }
            if (t == "[")
            {
                var items = new List<object>();
                while (Peek != "]") { var item = Operand()(null); items.Add(item); if (Peek == ",") Next(); }
                Next();
                return _ => items.ToArray();
            }
            if (double.TryParse(t, NumberStyles.Float, CultureInfo.InvariantCulture, out var d)) return _ => d;
            return _ => t;
        }

        static string Text(object v)
        {
            if (v is IEnumerable list && !(v is string)) return "[" + string.Join(",", list.Cast<object>().Select(Text)) + "]";
            return Convert.ToString(v, CultureInfo.InvariantCulture);
        }

        /// <summary>Numbers compare as numbers, lists item by item, anything else as ordinal text.</summary>
        static int Compare(object a, object b)
        {
            if (IsNumber(a) && IsNumber(b)) return Convert.ToDouble(a, CultureInfo.InvariantCulture).CompareTo(Convert.ToDouble(b, CultureInfo.InvariantCulture));
            return string.CompareOrdinal(Text(a), Text(b));
        }

        static bool IsNumber(object v) { return v is int || v is long || v is double; }

        /// <summary>A matches pattern: * stands for any text, ? for one character; the whole value must match.</summary>
        static Regex Pattern(string pattern)
        {
            return new Regex("^" + Regex.Escape(pattern).Replace(@"\*", ".*").Replace(@"\?", ".") + "$", RegexOptions.Singleline);
        }
    }
}
