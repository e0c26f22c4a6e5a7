// Stand-in for the query engine of the SolarWinds Information Service: parses the SWQL that the library sends
// (SELECT [DISTINCT] [TOP n] ... FROM entity [alias] [[INNER|LEFT] JOIN entity [alias] ON ...] [WHERE ...]
// [ORDER BY ...], with ISNULL, DATETIME, COUNT, LIKE, IN (list or sub-query), IS [NOT] NULL and @parameters)
// and runs it against the in-memory tables of SwisServer.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Text;
using System.Text.RegularExpressions;

namespace SolarWindsOrion.Server
{
    public class SwqlException : Exception
    {
        public SwqlException(string message) : base(message) { }
    }

    /// <summary>One SELECT statement, parsed; Run evaluates it against the tables given.</summary>
    public class Swql
    {
        private readonly List<string> _tokens;
        private int _pos;

        private Swql(List<string> tokens, int pos)
        {
            _tokens = tokens;
            _pos = pos;
        }

        private bool _distinct;
        private int? _top;
        private readonly List<(Node Expr, string Name)> _items = new List<(Node, string)>();
        private readonly List<(string Entity, string Alias, Node On, bool Left)> _sources = new List<(string, string, Node, bool)>();
        private Node _where;
        private readonly List<(Node Expr, bool Desc)> _orderBy = new List<(Node, bool)>();

        public static List<Dictionary<string, object>> Run(string text, IDictionary<string, object> parameters,
            Func<string, IEnumerable<Dictionary<string, object>>> table)
        {
            var query = new Swql(Tokenize(text), 0);
            query.ParseSelect();
            if (query._pos < query._tokens.Count) throw new SwqlException($"Unexpected '{query._tokens[query._pos]}' in query.");
            return query.Execute(new Env(parameters, table));
        }

        private class Env
        {
            public readonly IDictionary<string, object> Parameters;
            public readonly Func<string, IEnumerable<Dictionary<string, object>>> Table;
            public Env(IDictionary<string, object> parameters, Func<string, IEnumerable<Dictionary<string, object>>> table)
            {
                Parameters = parameters ?? new Dictionary<string, object>();
                Table = table;
            }
        }

        // ---- tokens ----

        private static readonly Regex Token = new Regex(
            @"\s*(?:(?<t>'(?:[^']|'')*')|(?<t>\[[^\]]*\])|(?<t>@\w+)|(?<t>\d+(?:\.\d+)?)|(?<t>[A-Za-z_][\w.]*)|(?<t><=|>=|!=|<>|[=<>(),*]))",
            RegexOptions.Compiled);

        private static List<string> Tokenize(string text)
        {
            var tokens = new List<string>();
            var at = 0;
            while (at < text.Length)
            {
                if (char.IsWhiteSpace(text[at])) { at++; continue; }
                var match = Token.Match(text, at);
                if (!match.Success || match.Index != at) throw new SwqlException($"Cannot parse query near '{text.Substring(at, Math.Min(20, text.Length - at))}'.");
                tokens.Add(match.Groups["t"].Value);
                at += match.Length;
            }
            return tokens;
        }

        private string Peek(int ahead = 0) => _pos + ahead < _tokens.Count ? _tokens[_pos + ahead] : null;

        private bool IsWord(string word, int ahead = 0) => string.Equals(Peek(ahead), word, StringComparison.OrdinalIgnoreCase);

        private bool Accept(string word)
        {
            if (!IsWord(word)) return false;
            _pos++;
            return true;
        }

        private string Next() => _pos < _tokens.Count ? _tokens[_pos++] : throw new SwqlException("Unexpected end of query.");

        private void Expect(string word)
        {
            if (!Accept(word)) throw new SwqlException($"Expected '{word}' but found '{Peek() ?? "end of query"}'.");
        }

        private static readonly HashSet<string> Keywords = new HashSet<string>(StringComparer.OrdinalIgnoreCase)
        {
            "SELECT", "DISTINCT", "TOP", "FROM", "WHERE", "ORDER", "BY", "AND", "OR", "NOT", "AS", "INNER", "LEFT", "OUTER",
            "JOIN", "ON", "IN", "IS", "NULL", "LIKE", "ASC", "DESC", "TRUE", "FALSE"
        };

        private static string Unbracket(string name) => name.StartsWith("[") ? name.Substring(1, name.Length - 2) : name;

        // ---- grammar ----

        private void ParseSelect()
        {
            Expect("SELECT");
            _distinct = Accept("DISTINCT");
            if (Accept("TOP")) _top = int.Parse(Next(), CultureInfo.InvariantCulture);
            do
            {
                var expr = ParseOr();
                string name = null;
                if (Accept("AS")) name = Unbracket(Next());
                else if (Peek() != null && Peek() != "," && !Keywords.Contains(Peek())) name = Unbracket(Next());
                _items.Add((expr, name ?? (expr as Column)?.Name.Split('.').Last() ?? "Expr" + (_items.Count + 1)));
            } while (Accept(","));

            Expect("FROM");
            var (entity, alias) = ParseSource();
            _sources.Add((entity, alias, null, false));
            while (IsWord("JOIN") || IsWord("INNER") || IsWord("LEFT"))
            {
                var left = Accept("LEFT");
                Accept("OUTER");
                Accept("INNER");
                Expect("JOIN");
                var (joined, joinedAlias) = ParseSource();
                Expect("ON");
                _sources.Add((joined, joinedAlias, ParseOr(), left));
            }

            if (Accept("WHERE")) _where = ParseOr();
            if (Accept("ORDER"))
            {
                Expect("BY");
                do
                {
                    var expr = ParseOperand();
                    var desc = Accept("DESC");
                    if (!desc) Accept("ASC");
                    _orderBy.Add((expr, desc));
                } while (Accept(","));
            }
        }

        /// <summary>An entity and its alias; without one, the alias is the entity's last name part (Orion.Nodes: Nodes).</summary>
        private (string Entity, string Alias) ParseSource()
        {
            var entity = Next();
            var alias = Peek() != null && Peek() != ")" && !Keywords.Contains(Peek()) ? Unbracket(Next()) : entity.Split('.').Last();
            return (entity, alias);
        }

        private Node ParseOr()
        {
            var node = ParseAnd();
            while (Accept("OR")) node = new Logic(node, ParseAnd(), false);
            return node;
        }

        private Node ParseAnd()
        {
            var node = ParseNot();
            while (Accept("AND")) node = new Logic(node, ParseNot(), true);
            return node;
        }

        private Node ParseNot() => Accept("NOT") ? new Not(ParseNot()) : ParsePredicate();

        private Node ParsePredicate()
        {
            var left = ParseOperand();
            var op = Peek();
            if (op == "=" || op == "!=" || op == "<>" || op == "<" || op == "<=" || op == ">" || op == ">=")
            {
                _pos++;
                return new Compare(left, op == "<>" ? "!=" : op, ParseOperand());
            }
            if (Accept("IS"))
            {
                var not = Accept("NOT");
                Expect("NULL");
                return new IsNull(left, not);
            }
            var negate = IsWord("NOT") && (IsWord("LIKE", 1) || IsWord("IN", 1)) && Accept("NOT");
            if (Accept("LIKE")) return new Like(left, ParseOperand(), negate);
            if (Accept("IN"))
            {
                Expect("(");
                if (IsWord("SELECT"))
                {
                    var sub = new Swql(_tokens, _pos);
                    sub.ParseSelect();
                    _pos = sub._pos;
                    Expect(")");
                    return new In(left, null, sub, negate);
                }
                var list = new List<Node>();
                do list.Add(ParseOperand()); while (Accept(","));
                Expect(")");
                return new In(left, list, null, negate);
            }
            return left;
        }

        private Node ParseOperand()
        {
            var token = Next();
            if (token == "(")
            {
                var inner = ParseOr();
                Expect(")");
                return inner;
            }
            if (token.StartsWith("'")) return new Literal(token.Substring(1, token.Length - 2).Replace("''", "'"));
            if (token.StartsWith("@")) return new Parameter(token.Substring(1));
            if (char.IsDigit(token[0]))
                return new Literal(token.Contains(".") ? (object)double.Parse(token, CultureInfo.InvariantCulture) : long.Parse(token, CultureInfo.InvariantCulture));
            if (token.Equals("TRUE", StringComparison.OrdinalIgnoreCase)) return new Literal(true);
            if (token.Equals("FALSE", StringComparison.OrdinalIgnoreCase)) return new Literal(false);
            if (token.Equals("NULL", StringComparison.OrdinalIgnoreCase)) return new Literal(null);
            if (token == "*") return new Literal("*");
            if (Peek() == "(")
            {
                _pos++;
                var args = new List<Node>();
                if (Peek() != ")")
                    do args.Add(ParseOr()); while (Accept(","));
                Expect(")");
                return new Call(token.ToUpperInvariant(), args);
            }
            return new Column(Unbracket(token));
        }

        // ---- evaluation ----

        private List<Dictionary<string, object>> Execute(Env env)
        {
            var rows = new List<Dictionary<string, Dictionary<string, object>>> { new Dictionary<string, Dictionary<string, object>>(StringComparer.OrdinalIgnoreCase) };
            foreach (var source in _sources)
            {
                var table = env.Table(source.Entity)?.ToList() ?? throw new SwqlException($"Source entity [{source.Entity}] not found.");
                var joined = new List<Dictionary<string, Dictionary<string, object>>>();
                foreach (var row in rows)
                {
                    var matched = false;
                    foreach (var record in table)
                    {
                        var next = new Dictionary<string, Dictionary<string, object>>(row, StringComparer.OrdinalIgnoreCase) { [source.Alias] = record };
                        if (source.On != null && !Truth(source.On.Eval(next, env))) continue;
                        joined.Add(next);
                        matched = true;
                    }
                    if (!matched && source.Left)
                        joined.Add(new Dictionary<string, Dictionary<string, object>>(row, StringComparer.OrdinalIgnoreCase) { [source.Alias] = new Dictionary<string, object>() });
                }
                rows = joined;
            }

            if (_where != null) rows = rows.Where(r => Truth(_where.Eval(r, env))).ToList();

            if (_items.Any(i => i.Expr is Call c && c.Name == "COUNT"))
            {
                var counted = new Dictionary<string, object>(StringComparer.OrdinalIgnoreCase);
                foreach (var item in _items)
                {
                    var call = item.Expr as Call ?? throw new SwqlException("Only aggregates may be selected beside COUNT.");
                    counted[item.Name] = (long)rows.Count(r => call.Args[0] is Literal || call.Args[0].Eval(r, env) != null);
                }
                return new List<Dictionary<string, object>> { counted };
            }

            IEnumerable<Dictionary<string, Dictionary<string, object>>> ordered = rows;
            if (_orderBy.Count > 0)
            {
                IOrderedEnumerable<Dictionary<string, Dictionary<string, object>>> sorted = null;
                foreach (var (expr, desc) in _orderBy)
                {
                    Func<Dictionary<string, Dictionary<string, object>>, object> key = r => OrderValue(expr, r, env);
                    sorted = sorted == null
                        ? (desc ? ordered.OrderByDescending(key, ValueComparer.Instance) : ordered.OrderBy(key, ValueComparer.Instance))
                        : (desc ? sorted.ThenByDescending(key, ValueComparer.Instance) : sorted.ThenBy(key, ValueComparer.Instance));
                }
                ordered = sorted;
            }

            var results = ordered.Select(r => _items.ToDictionary(i => i.Name, i => i.Expr.Eval(r, env), StringComparer.OrdinalIgnoreCase));
            if (_distinct)
                results = results.GroupBy(r => string.Join("\u0001", r.Values.Select(v => Convert.ToString(v, CultureInfo.InvariantCulture)))).Select(g => g.First());
            if (_top.HasValue) results = results.Take(_top.Value);
            return results.ToList();
        }

        /// <summary>An ORDER BY name may be a selected column's alias as well as a source column.</summary>
        private object OrderValue(Node expr, Dictionary<string, Dictionary<string, object>> row, Env env)
        {
            if (expr is Column column && !column.Name.Contains("."))
            {
                var item = _items.FirstOrDefault(i => string.Equals(i.Name, column.Name, StringComparison.OrdinalIgnoreCase));
                if (item.Expr != null) return item.Expr.Eval(row, env);
            }
            return expr.Eval(row, env);
        }

        private static bool Truth(object value) => value is bool b && b;

        private abstract class Node
        {
            public abstract object Eval(Dictionary<string, Dictionary<string, object>> row, Env env);
        }

        private class Literal : Node
        {
            private readonly object _value;
            public Literal(object value) { _value = value; }
            public override object Eval(Dictionary<string, Dictionary<string, object>> row, Env env) => _value;
        }

        private class Parameter : Node
        {
            private readonly string _name;
            public Parameter(string name) { _name = name; }
            public override object Eval(Dictionary<string, Dictionary<string, object>> row, Env env) =>
                env.Parameters.TryGetValue(_name, out var value) ? value : throw new SwqlException($"Parameter @{_name} was not supplied.");
        }

        private class Column : Node
        {
            public readonly string Name;
            public Column(string name) { Name = name; }

            public override object Eval(Dictionary<string, Dictionary<string, object>> row, Env env)
            {
                var dot = Name.IndexOf('.');
                if (dot > 0 && row.TryGetValue(Name.Substring(0, dot), out var aliased))
                    return aliased.TryGetValue(Name.Substring(dot + 1), out var value) ? value : null;
                if (dot > 0) throw new SwqlException($"Unknown column '{Name}'.");
                foreach (var record in row.Values)
                    if (record.TryGetValue(Name, out var value)) return value;
                return null;
            }
        }

        private class Call : Node
        {
            public readonly string Name;
            public readonly List<Node> Args;
            public Call(string name, List<Node> args) { Name = name; Args = args; }

            public override object Eval(Dictionary<string, Dictionary<string, object>> row, Env env)
            {
                switch (Name)
                {
                    case "ISNULL": return Args[0].Eval(row, env) ?? Args[1].Eval(row, env);
                    case "DATETIME": return ToDateTime(Args[0].Eval(row, env));
                    default: throw new SwqlException($"Function {Name} is not supported.");
                }
            }
        }

        private class Logic : Node
        {
            private readonly Node _left, _right;
            private readonly bool _and;
            public Logic(Node left, Node right, bool and) { _left = left; _right = right; _and = and; }

            public override object Eval(Dictionary<string, Dictionary<string, object>> row, Env env) =>
                _and ? Truth(_left.Eval(row, env)) && Truth(_right.Eval(row, env)) : Truth(_left.Eval(row, env)) || Truth(_right.Eval(row, env));
        }

        private class Not : Node
        {
            private readonly Node _inner;
            public Not(Node inner) { _inner = inner; }
            public override object Eval(Dictionary<string, Dictionary<string, object>> row, Env env) => !Truth(_inner.Eval(row, env));
        }

        private class Compare : Node
        {
            private readonly Node _left, _right;
            private readonly string _op;
            public Compare(Node left, string op, Node right) { _left = left; _op = op; _right = right; }

            public override object Eval(Dictionary<string, Dictionary<string, object>> row, Env env)
            {
                var left = _left.Eval(row, env);
                var right = _right.Eval(row, env);
                if (left == null || right == null) return false;
                var order = ValueComparer.Instance.Compare(left, right);
                switch (_op)
                {
                    case "=": return order == 0;
                    case "!=": return order != 0;
                    case "<": return order < 0;
                    case "<=": return order <= 0;
                    case ">": return order > 0;
                    default: return order >= 0;
                }
            }
        }

        private class IsNull : Node
        {
            private readonly Node _operand;
            private readonly bool _not;
            public IsNull(Node operand, bool not) { _operand = operand; _not = not; }
            public override object Eval(Dictionary<string, Dictionary<string, object>> row, Env env) => (_operand.Eval(row, env) == null) != _not;
        }

        private class Like : Node
        {
            private readonly Node _operand, _pattern;
            private readonly bool _not;
            public Like(Node operand, Node pattern, bool not) { _operand = operand; _pattern = pattern; _not = not; }

            public override object Eval(Dictionary<string, Dictionary<string, object>> row, Env env)
            {
                var value = _operand.Eval(row, env);
                var pattern = _pattern.Eval(row, env);
                if (value == null || pattern == null) return false;
                return Regex.IsMatch(Text(value), LikeToRegex(Text(pattern)), RegexOptions.IgnoreCase | RegexOptions.Singleline) != _not;
            }

            /// <summary>% is any run, _ one character, [..] a character set ("[_]" a literal underscore).</summary>
            private static string LikeToRegex(string pattern)
            {
                var regex = new StringBuilder("^");
                for (var i = 0; i < pattern.Length; i++)
                {
                    var c = pattern[i];
                    var close = c == '[' ? pattern.IndexOf(']', i + 2) : -1;
                    if (c == '%') regex.Append(".*");
                    else if (c == '_') regex.Append('.');
                    else if (close > i)
                    {
                        regex.Append('[').Append(pattern.Substring(i + 1, close - i - 1).Replace("\\", "\\\\").Replace("[", "\\[")).Append(']');
                        i = close;
                    }
                    else regex.Append(Regex.Escape(c.ToString()));
                }
                return regex.Append('$').ToString();
            }
        }

        private class In : Node
        {
            private readonly Node _operand;
            private readonly List<Node> _list;
            private readonly Swql _sub;
            private readonly bool _not;
            public In(Node operand, List<Node> list, Swql sub, bool not) { _operand = operand; _list = list; _sub = sub; _not = not; }

            public override object Eval(Dictionary<string, Dictionary<string, object>> row, Env env)
            {
                var value = _operand.Eval(row, env);
                if (value == null) return false;
                var values = _sub != null
                    ? _sub.Execute(env).Select(r => r.Values.First())
                    : _list.Select(n => n.Eval(row, env));
                return values.Any(v => v != null && ValueComparer.Instance.Compare(value, v) == 0) != _not;
            }
        }

        // ---- values ----

        private static string Text(object value) =>
            value is DateTime d ? d.ToString("yyyy-MM-ddTHH:mm:ss.fffZ", CultureInfo.InvariantCulture) : Convert.ToString(value, CultureInfo.InvariantCulture);

        public static DateTime ToDateTime(object value) =>
            value is DateTime d ? d.ToUniversalTime()
            : DateTime.Parse(Text(value), CultureInfo.InvariantCulture, DateTimeStyles.AssumeUniversal | DateTimeStyles.AdjustToUniversal);

        private static bool IsNumber(object value) => value is long || value is int || value is double || value is float || value is decimal;

        /// <summary>Numbers by value, dates as instants, booleans against TRUE/FALSE or 1/0, text without case.</summary>
        private class ValueComparer : IComparer<object>
        {
            public static readonly ValueComparer Instance = new ValueComparer();

            public int Compare(object x, object y)
            {
                if (x == null || y == null) return x == null ? (y == null ? 0 : -1) : 1;
                if (x is DateTime || y is DateTime) return ToDateTime(x).CompareTo(ToDateTime(y));
                if (x is bool || y is bool) return ToBool(x).CompareTo(ToBool(y));
                if (IsNumber(x) && IsNumber(y)) return Convert.ToDouble(x, CultureInfo.InvariantCulture).CompareTo(Convert.ToDouble(y, CultureInfo.InvariantCulture));
                if (IsNumber(x) || IsNumber(y))
                {
                    var text = IsNumber(x) ? y : x;
                    if (double.TryParse(Text(text), NumberStyles.Float, CultureInfo.InvariantCulture, out var parsed))
                        return IsNumber(x) ? Convert.ToDouble(x, CultureInfo.InvariantCulture).CompareTo(parsed) : parsed.CompareTo(Convert.ToDouble(y, CultureInfo.InvariantCulture));
                }
                return string.Compare(Text(x), Text(y), StringComparison.OrdinalIgnoreCase);
            }

            private static bool ToBool(object value) =>
                value is bool b ? b : IsNumber(value) ? Convert.ToDouble(value, CultureInfo.InvariantCulture) != 0 : bool.Parse(Text(value));
        }
    }
}
