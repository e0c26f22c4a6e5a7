// SOQL for the Salesforce stand-in: parses SELECT fields|count() FROM type [WHERE condition] [ORDER BY f [ASC|DESC], ...]
// [LIMIT n] and evaluates the condition (AND, OR, NOT, parentheses; = != <> < <= > >= LIKE INCLUDES EXCLUDES on literals)
// against a record, comparing by the field's type as the describe gives it.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Text.RegularExpressions;
using Newtonsoft.Json.Linq;

namespace Salesforce.Stub
{
    public class Soql
    {
        public List<string> Fields = new List<string>();
        public bool Count;
        public string From;
        public Func<Func<string, (JToken Value, string Type)>, bool> Where = _ => true;
        public List<(string Field, bool Desc)> OrderBy = new List<(string, bool)>();
        public int? Limit;

        private readonly List<string> _tokens;
        private int _at;

        private static readonly Regex Token = new Regex(@"\s*('(?:\\.|[^'\\])*'|!=|<>|<=|>=|[=<>(),]|[^\s=<>!(),']+)");

        private Soql(string text)
        {
            _tokens = Token.Matches(text).Cast<Match>().Select(m => m.Groups[1].Value).ToList();
        }

        public static Soql Parse(string text)
        {
            var q = new Soql(text);
            q.Expect("SELECT");
            do
            {
                var field = q.Next();
                if (field.Equals("count", StringComparison.OrdinalIgnoreCase) && q.Accept("(")) { q.Expect(")"); q.Count = true; }
                else q.Fields.Add(field);
            } while (q.Accept(","));
            q.Expect("FROM");
            q.From = q.Next();
            if (q.Accept("WHERE")) q.Where = q.Or();
            if (q.Accept("ORDER"))
            {
                q.Expect("BY");
                do
                {
                    var field = q.Next();
                    var desc = q.Accept("DESC");
                    if (!desc) q.Accept("ASC");
                    q.OrderBy.Add((field, desc));
                } while (q.Accept(","));
            }
            if (q.Accept("LIMIT")) q.Limit = int.Parse(q.Next(), CultureInfo.InvariantCulture);
            // SOQL also has IN, NOT IN, OFFSET, and NULLS FIRST or LAST in ORDER BY. This stub
            // parses none of them, so such a query stops here with a FormatException.
            if (q._at < q._tokens.Count) throw new FormatException($"unexpected token '{q._tokens[q._at]}'");
            return q;
        }

        private string Peek() => _at < _tokens.Count ? _tokens[_at] : null;

        private string Next() => Peek() is string t ? _tokens[_at++] : throw new FormatException("unexpected end of query");

        private bool Accept(string word)
        {
            if (!string.Equals(Peek(), word, StringComparison.OrdinalIgnoreCase)) return false;
            _at++;
            return true;
        }

        private void Expect(string word)
        {
            if (!Accept(word)) throw new FormatException($"expecting '{word}' at '{Peek()}'");
        }

        private Func<Func<string, (JToken, string)>, bool> Or()
        {
            var left = And();
            while (Accept("OR")) { var l = left; var r = And(); left = f => l(f) || r(f); }
            return left;
        }

        private Func<Func<string, (JToken, string)>, bool> And()
        {
            var left = Unary();
            while (Accept("AND")) { var l = left; var r = Unary(); left = f => l(f) && r(f); }
            return left;
        }

        private Func<Func<string, (JToken, string)>, bool> Unary()
        {
            if (Accept("NOT")) { var inner = Unary(); return f => !inner(f); }
            if (Accept("(")) { var inner = Or(); Expect(")"); return inner; }

            var field = Next();
            var op = Next().ToUpperInvariant();
            if (op == "INCLUDES" || op == "EXCLUDES")
            {
                Expect("(");
                var values = new List<string>();
                do values.Add(Literal(Next())); while (Accept(","));
                Expect(")");
                var include = op == "INCLUDES";
                return f =>
                {
                    var held = ((string)f(field).Item1 ?? string.Empty).Split(';');
                    return values.Any(v => held.Contains(v, StringComparer.OrdinalIgnoreCase)) == include;
                };
            }

            var literal = Next();
            if (op == "LIKE")
            {
                var pattern = new Regex("^" + Regex.Replace(Literal(literal), @"\\[%_]|%|_|[^%_\\]+",
                    m => m.Value == "%" ? ".*" : m.Value == "_" ? "." : Regex.Escape(m.Value.TrimStart('\\'))) + "$",
                    RegexOptions.IgnoreCase | RegexOptions.Singleline);
                return f => f(field).Item1 is JToken v && v.Type != JTokenType.Null && pattern.IsMatch((string)v);
            }

            var isNull = literal.Equals("null", StringComparison.OrdinalIgnoreCase);
            return f =>
            {
                var (value, type) = f(field);
                var missing = value == null || value.Type == JTokenType.Null;
                if (isNull || missing)
                {
                    var same = isNull && missing;
                    return op == "=" ? same : op == "!=" || op == "<>" ? !same : false;
                }
                // SOQL date literals such as TODAY are not recognised in this stub. An unquoted
                // word on a datetime field fails in ParseDateTime only when a record is evaluated,
                // not at parse time.
                var c = Compare(value, literal.StartsWith("'") ? Literal(literal) : literal, type);
                switch (op)
                {
                    case "=": return c == 0;
                    case "!=": case "<>": return c != 0;
                    case "<": return c < 0;
                    case "<=": return c <= 0;
                    case ">": return c > 0;
                    case ">=": return c >= 0;
                    default: throw new FormatException($"unknown operator '{op}'");
                }
            };
        }

        private static string Literal(string token)
        {
            if (!token.StartsWith("'")) throw new FormatException($"expecting a quoted value at '{token}'");
            return Regex.Replace(token.Substring(1, token.Length - 2), @"\\(.)", m => m.Groups[1].Value == "%" || m.Groups[1].Value == "_" ? m.Value : m.Groups[1].Value);
        }

        /// <summary>Compares a stored value with a literal (or another stored value) as the field type says.</summary>
        public static int Compare(JToken value, string other, string type)
        {
            switch (type)
            {
                case "datetime": return ParseDateTime((string)value).CompareTo(ParseDateTime(other));
                case "int": case "double": case "currency": case "percent": case "byte":
                    return ((double)value).CompareTo(double.Parse(other, CultureInfo.InvariantCulture));
                case "boolean": return ((bool)value).CompareTo(bool.Parse(other));
                default: return string.Compare((string)value, other, StringComparison.OrdinalIgnoreCase);
            }
        }

        public static DateTime ParseDateTime(string text) =>
            DateTime.Parse(Regex.Replace(text, @"([+-]\d\d)(\d\d)$", "$1:$2"), CultureInfo.InvariantCulture, DateTimeStyles.AdjustToUniversal | DateTimeStyles.AssumeUniversal);
    }
}
