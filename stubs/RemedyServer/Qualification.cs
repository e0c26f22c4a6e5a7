// Part of the AR System server stand-in: reads an AR-style qualification ('field' = "text", 'id' < 12,
// LIKE with % and _, $NULL$, AND/OR/NOT and parentheses; a field is named by id or by name) and tests
// entries against it.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Text;
using System.Text.RegularExpressions;
using Newtonsoft.Json.Linq;

namespace RemedyServer
{
    public class Qualification
    {
        private readonly List<string> _tokens = new List<string>();
        private readonly ArForm _form;
        private readonly string _user;
        private int _at;

        private Qualification(string text, ArForm form, string user)
        {
            _form = form;
            _user = user;
            foreach (Match m in Regex.Matches(text ?? string.Empty,
                @"\s*('(?:[^']|'')*'|""(?:[^""]|"""")*""|\$[A-Z_-]+\$|-?\d+(?:\.\d+)?|!=|<=|>=|&&|\|\||[=<>()!]|[A-Za-z]+)"))
                _tokens.Add(m.Groups[1].Value);
            if (string.Join("", _tokens).Length != Regex.Replace(text ?? string.Empty, @"\s", "").Length)
                throw new ArException("ERROR (1587): Qualification line has a syntax error; " + text);
        }

        public static Func<JObject, bool> Parse(string text, ArForm form, string user)
        {
            var q = new Qualification(text, form, user);
            if (q._tokens.Count == 0) return e => true;
            var test = q.Or();
            if (q._at != q._tokens.Count) throw new ArException("ERROR (1587): Qualification line has a syntax error; " + text);
            return test;
        }

        private string Peek => _at < _tokens.Count ? _tokens[_at] : null;
        private string Next() => _at < _tokens.Count ? _tokens[_at++] : throw new ArException("ERROR (1587): Qualification ends early.");
        private bool Take(params string[] words)
        {
            if (Peek == null || Array.IndexOf(words, Peek.ToUpperInvariant()) < 0) return false;
            _at++;
            return true;
        }

        private Func<JObject, bool> Or()
        {
            var left = And();
            while (Take("OR", "||")) { var l = left; var r = And(); left = e => l(e) || r(e); }
            return left;
        }

        private Func<JObject, bool> And()
        {
            var left = Not();
            while (Take("AND", "&&")) { var l = left; var r = Not(); left = e => l(e) && r(e); }
            return left;
        }

        private Func<JObject, bool> Not()
        {
            if (Take("NOT", "!")) { var inner = Not(); return e => !inner(e); }
            if (Take("(")) { var inner = Or(); if (Next() != ")") throw new ArException("ERROR (1587): ')' expected."); return inner; }
            JObject field;
            var left = Operand(out field);
            var op = Next().ToUpperInvariant();
            JObject other;
            var right = Operand(out other, field);
            if (other != null && field == null) left = Operand(left, other);
            switch (op)
            {
                case "=": return e => Compare(left(e), right(e)) == 0;
                case "!=": return e => Compare(left(e), right(e)) != 0;
                case "<": return e => Ordered(left(e), right(e), c => c < 0);
                case "<=": return e => Ordered(left(e), right(e), c => c <= 0);
                case ">": return e => Ordered(left(e), right(e), c => c > 0);
                case ">=": return e => Ordered(left(e), right(e), c => c >= 0);
                case "LIKE":
                    return e =>
                    {
                        var value = left(e);
                        var pattern = right(e);
                        if (value == null || pattern == null || value.Type == JTokenType.Null) return false;
                        // [ and ] match themselves here, while AR System's LIKE reads them as a
                        // set of characters, such as [a-c] or [^a].
                        var regex = "^" + Regex.Escape((string)pattern).Replace("%", ".*").Replace("_", ".") + "$";
                        return Regex.IsMatch(value.ToString(), regex, RegexOptions.Singleline);
                    };
                default: throw new ArException("ERROR (1587): Unknown relation " + op);
            }
        }

        private static bool Ordered(JToken a, JToken b, Func<int, bool> test) =>
            a != null && b != null && a.Type != JTokenType.Null && b.Type != JTokenType.Null && test(Compare(a, b));

        private Func<JObject, JToken> Operand(out JObject field, JObject against = null)
        {
            field = null;
            var token = Next();
            if (token.StartsWith("'"))
            {
                var name = token.Substring(1, token.Length - 2).Replace("''", "'");
                uint id;
                field = uint.TryParse(name, out id) ? _form.Field(id) : _form.Field(name);
                if (field == null) throw new ArException("ERROR (314): Field does not exist on current form; " + name);
                var key = (string)field["id"];
                var currency = (int)field["type"] == 12;
                return e => currency ? Amount(e[key]) : e[key];
            }
            JToken literal;
            // $DATE$ gives the current time here, the same as $TIMESTAMP$, while AR System gives
            // the date alone; any other keyword stays plain text, though AR System replaces most
            // keywords with a value.
            if (token.StartsWith("\"")) literal = token.Substring(1, token.Length - 2).Replace("\"\"", "\"");
            else if (token == "$NULL$") literal = null;
            else if (token == "$USER$") literal = _user;
            else if (token == "$DATE$" || token == "$TIMESTAMP$") literal = DateTimeOffset.UtcNow.ToUnixTimeSeconds();
            else if (token.StartsWith("$")) literal = token;
            else literal = token.Contains(".") ? (JToken)double.Parse(token, CultureInfo.InvariantCulture) : long.Parse(token, CultureInfo.InvariantCulture);
            var constant = against == null ? literal : Operand(e => literal, against)(null);
            return e => constant;
        }

        /// <summary>A literal compared with an enum field may name the choice; with a currency field, its amount counts.</summary>
        private static Func<JObject, JToken> Operand(Func<JObject, JToken> literal, JObject field)
        {
            var value = literal(null);
            if ((int)field["type"] == 12) return e => Amount(value);
            if ((int)field["type"] != 6 || value == null || value.Type != JTokenType.String) return literal;
            var items = (JArray)field["enum"] ?? new JArray();
            for (var i = 0; i < items.Count; i++)
            {
                var item = items[i];
                var name = item.Type == JTokenType.Object ? (string)item["name"] : (string)item;
                JToken number = item.Type == JTokenType.Object ? (long)item["number"] : i;
                if (name == (string)value) return e => number;
            }
            return literal;
        }

        private static JToken Amount(JToken value)
        {
            if (value == null || value.Type == JTokenType.Null) return null;
            decimal amount;
            var text = value.Type == JTokenType.Object ? (string)value["value"] : value.ToString();
            return decimal.TryParse((text ?? string.Empty).Split(' ')[0], NumberStyles.Number, CultureInfo.InvariantCulture, out amount) ? amount : value;
        }

        /// <summary>Numbers compare as numbers, text ordinally; $NULL$ equals only a missing value.</summary>
        public static int Compare(JToken a, JToken b)
        {
            var aNull = a == null || a.Type == JTokenType.Null;
            var bNull = b == null || b.Type == JTokenType.Null;
            if (aNull || bNull) return aNull && bNull ? 0 : aNull ? -1 : 1;
            decimal x, y;
            if (decimal.TryParse(a.ToString(), NumberStyles.Float, CultureInfo.InvariantCulture, out x)
                && decimal.TryParse(b.ToString(), NumberStyles.Float, CultureInfo.InvariantCulture, out y))
                return x.CompareTo(y);
            return string.CompareOrdinal(a.ToString(), b.ToString());
        }
    }
}
