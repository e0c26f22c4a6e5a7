// Part of the Microsoft Graph stand-in (GraphServer.cs): evaluates the OData $filter expressions that pack 065 sends
// against a directory object: eq/ne/lt/le/gt/ge, startswith/endswith/contains, not(...), and/or, parentheses,
// collection/any(s:s eq 'x') and collection/$count. Property names match without regard to case, as Graph does.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Text;
using Newtonsoft.Json.Linq;

namespace Graph.Stub
{
    public class ODataFilter
    {
        private readonly List<string> _tokens = new List<string>();
        private readonly ISet<string> _properties;
        private int _pos;
        private Func<JObject, bool> _predicate;

        /// <summary>Parses the filter; an unknown property or a syntax error throws ArgumentException.</summary>
        public ODataFilter(string text, ISet<string> properties)
        {
            _properties = properties;
            Tokenize(text);
            _predicate = OrExpr();
            if (_pos != _tokens.Count)
                throw new ArgumentException($"Syntax error at '{_tokens[_pos]}' in the filter expression.");
        }

        public bool Matches(JObject item) => _predicate(item);

        private void Tokenize(string text)
        {
            var i = 0;
            while (i < text.Length)
            {
                var c = text[i];
                if (char.IsWhiteSpace(c)) { i++; continue; }
                if (c == '(' || c == ')' || c == ',') { _tokens.Add(c.ToString()); i++; continue; }
                if (c == '\'')
                {
                    var sb = new StringBuilder("'");
                    i++;
                    while (true)
                    {
                        if (i >= text.Length) throw new ArgumentException("Unterminated string literal in the filter expression.");
                        if (text[i] == '\'' && i + 1 < text.Length && text[i + 1] == '\'') { sb.Append('\''); i += 2; continue; }
                        if (text[i] == '\'') { i++; break; }
                        sb.Append(text[i++]);
                    }
                    _tokens.Add(sb.ToString());
                    continue;
                }
                var start = i;
                while (i < text.Length && !char.IsWhiteSpace(text[i]) && "(),'".IndexOf(text[i]) < 0) i++;
                _tokens.Add(text.Substring(start, i - start));
            }
        }

        private string Peek => _pos < _tokens.Count ? _tokens[_pos] : null;

        private string Next()
        {
            if (_pos >= _tokens.Count) throw new ArgumentException("The filter expression ends too early.");
            return _tokens[_pos++];
        }

        private void Expect(string token)
        {
            var next = Next();
            if (next != token) throw new ArgumentException($"Expected '{token}' but found '{next}' in the filter expression.");
        }

        private Func<JObject, bool> OrExpr()
        {
            var left = AndExpr();
            while (string.Equals(Peek, "or", StringComparison.OrdinalIgnoreCase))
            {
                Next();
                var l = left; var r = AndExpr();
                left = o => l(o) || r(o);
            }
            return left;
        }

        private Func<JObject, bool> AndExpr()
        {
            var left = Unary();
            while (string.Equals(Peek, "and", StringComparison.OrdinalIgnoreCase))
            {
                Next();
                var l = left; var r = Unary();
                left = o => l(o) && r(o);
            }
            return left;
        }

        private Func<JObject, bool> Unary()
        {
            var token = Next();
            if (token == "(")
            {
                var inner = OrExpr();
                Expect(")");
                return inner;
            }
            var lower = token.ToLowerInvariant();
            // not, like ne and endswith, is evaluated here on every request, while Graph accepts
            // these on directory objects only as advanced queries.
            if (lower == "not")
            {
                Expect("(");
                var inner = OrExpr();
                Expect(")");
                return o => !inner(o);
            }
            if (lower == "startswith" || lower == "endswith" || lower == "contains")
            {
                Expect("(");
                var property = Property(Next());
                Expect(",");
                var literal = Literal(Next()) as string ?? throw new ArgumentException($"{token} needs a string literal.");
                Expect(")");
                Func<string, bool> test = lower == "startswith" ? (Func<string, bool>)(s => s.StartsWith(literal, StringComparison.OrdinalIgnoreCase))
                    : lower == "endswith" ? s => s.EndsWith(literal, StringComparison.OrdinalIgnoreCase)
                    : s => s.IndexOf(literal, StringComparison.OrdinalIgnoreCase) >= 0;
                return o => Value(o, property) is JValue v && v.Type == JTokenType.String && test((string)v);
            }
            if (lower.EndsWith("/any", StringComparison.Ordinal))
            {
                var property = Property(token.Substring(0, token.Length - 4));
                Expect("(");
                var lambda = Next();
                // Only the form v:v followed by one comparison is accepted, so a lambda such as
                // x:startswith(x,'a'), which Graph allows, is rejected here.
                var variable = lambda.Split(':')[0];
                if (lambda != variable + ":" + variable) throw new ArgumentException($"Unsupported lambda '{lambda}'.");
                var op = Next().ToLowerInvariant();
                var literal = Literal(Next());
                Expect(")");
                return o => Value(o, property) is JArray items && items.Any(i => Compare(i, op, literal));
            }
            // A comparison: property [/$count] op literal.
            var count = token.EndsWith("/$count", StringComparison.OrdinalIgnoreCase);
            var name = Property(count ? token.Substring(0, token.Length - 7) : token);
            // An in list, which Graph supports, fails here as an unrecognized literal, because the
            // '(' that follows is read as the literal.
            var relation = Next().ToLowerInvariant();
            var value = Literal(Next());
            if (count)
                return o => Compare(new JValue(Value(o, name) is JArray a ? a.Count : 0), relation, value);
            return o => Compare(Value(o, name), relation, value);
        }

        private string Property(string name)
        {
            var known = _properties.FirstOrDefault(p => p.Equals(name, StringComparison.OrdinalIgnoreCase));
            return known ?? throw new ArgumentException($"Could not find a property named '{name}' on type 'microsoft.graph.directoryObject'.");
        }

        private static JToken Value(JObject item, string property) =>
            item.GetValue(property, StringComparison.OrdinalIgnoreCase);

        private static object Literal(string token)
        {
            if (token.StartsWith("'", StringComparison.Ordinal)) return token.Substring(1);
            if (token == "null") return null;
            if (token == "true") return true;
            if (token == "false") return false;
            if (long.TryParse(token, NumberStyles.Integer, CultureInfo.InvariantCulture, out var number)) return number;
            if (DateTime.TryParse(token, CultureInfo.InvariantCulture, DateTimeStyles.AdjustToUniversal | DateTimeStyles.AssumeUniversal, out var date)) return date;
            throw new ArgumentException($"Unrecognized literal '{token}' in the filter expression.");
        }

        private static bool Compare(JToken token, string op, object literal)
        {
            int? order;
            if (literal == null)
                order = token == null || token.Type == JTokenType.Null ? 0 : (int?)null;
            else if (token == null || token.Type == JTokenType.Null)
                order = null;
            else if (literal is string s)
                order = token.Type == JTokenType.String || token.Type == JTokenType.Date
                    ? string.Compare(token.Type == JTokenType.Date ? ((DateTime)token).ToString("o") : (string)token, s, StringComparison.OrdinalIgnoreCase) : (int?)null;
            else if (literal is bool b)
                order = token.Type == JTokenType.Boolean ? ((bool)token).CompareTo(b) : (int?)null;
            else if (literal is long n)
                order = token.Type == JTokenType.Integer ? ((long)token).CompareTo(n) : (int?)null;
            else
                order = DateTime.TryParse(token.ToString(), CultureInfo.InvariantCulture, DateTimeStyles.AdjustToUniversal | DateTimeStyles.AssumeUniversal, out var d)
                    ? d.CompareTo((DateTime)literal) : (int?)null;

            switch (op)
            {
                case "eq": return order == 0;
                case "ne": return order != 0;
                case "lt": return order < 0;
                case "le": return order <= 0;
                case "gt": return order > 0;
                case "ge": return order >= 0;
                default: throw new ArgumentException($"Unsupported operator '{op}' in the filter expression.");
            }
        }
    }
}
