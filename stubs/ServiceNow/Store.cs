// Stands in for a ServiceNow instance's database: tables of records (every value a string, as the instance hands them
// out), kept in memory, with the system fields an instance stamps on each record and its encoded queries
// (field=value^field2LIKEx^ORfield3ISEMPTY^ORDERBYfield, ^NQ between OR'ed groups). Both the REST and the SOAP side of
// the stand-in read and write through it.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using Newtonsoft.Json.Linq;

namespace ServiceNow.Stub
{
    public class Store
    {
        public const string DateFormat = "yyyy-MM-dd HH:mm:ss";

        private static readonly string[] Operators =
            { "ISNOTEMPTY", "ISEMPTY", "NOT LIKE", "LIKE", "STARTSWITH", "ENDSWITH", "NOT IN", "IN", "!=", ">=", "<=", "=", ">", "<" };

        private readonly Dictionary<string, List<Dictionary<string, string>>> _tables =
            new Dictionary<string, List<Dictionary<string, string>>>(StringComparer.Ordinal);
        private readonly Dictionary<string, int> _numbers = new Dictionary<string, int>();

        public object Lock { get; } = new object();

        /// <summary>Attachment contents by the sys_attachment record's sys_id.</summary>
        public Dictionary<string, byte[]> Files { get; } = new Dictionary<string, byte[]>();

        /// <summary>Loads {"table": [ {record}, ... ], ...}; records keep the sys_id they are given.</summary>
        public void Seed(string path)
        {
            foreach (var table in JObject.Parse(File.ReadAllText(path)).Properties())
            {
                foreach (JObject record in table.Value)
                {
                    Insert(table.Name, ToStrings(record), "system");
                }
            }
        }

        public static Dictionary<string, string> ToStrings(JObject values)
        {
            var result = new Dictionary<string, string>();
            foreach (var property in values.Properties())
            {
                var value = property.Value;
                result[property.Name] = value.Type == JTokenType.Null ? ""
                    : value.Type == JTokenType.Boolean ? ((bool)value ? "true" : "false")
                    : value.Type == JTokenType.String ? (string)value
                    : value.ToString(Newtonsoft.Json.Formatting.None);
            }

            return result;
        }

        public List<Dictionary<string, string>> Table(string name)
        {
            if (!_tables.TryGetValue(name, out var rows))
            {
                _tables[name] = rows = new List<Dictionary<string, string>>();
            }

            return rows;
        }

        public Dictionary<string, string> Get(string table, string sysId) =>
            Table(table).FirstOrDefault(r => r["sys_id"] == sysId);

        public Dictionary<string, string> Insert(string table, IDictionary<string, string> values, string user)
        {
            var now = DateTime.UtcNow.ToString(DateFormat, CultureInfo.InvariantCulture);
            var record = new Dictionary<string, string>(values);
            if (!record.TryGetValue("sys_id", out var id) || id == "")
            {
                record["sys_id"] = Guid.NewGuid().ToString("N");
            }

            record["sys_class_name"] = table;
            foreach (var field in new[] { "sys_created_on", "sys_updated_on" })
            {
                if (!record.ContainsKey(field)) record[field] = now;
            }

            foreach (var field in new[] { "sys_created_by", "sys_updated_by" })
            {
                if (!record.ContainsKey(field)) record[field] = user;
            }

            if (!record.ContainsKey("sys_mod_count")) record["sys_mod_count"] = "0";
            var prefix = Table("sys_db_object").FirstOrDefault(t => t["name"] == table)?.GetValueOrDefault("number_prefix");
            if (!string.IsNullOrEmpty(prefix) && !record.ContainsKey("number"))
            {
                _numbers.TryGetValue(table, out var last);
                _numbers[table] = ++last;
                record["number"] = prefix + (10000 + last).ToString("0000000", CultureInfo.InvariantCulture);
            }

            Table(table).Add(record);
            return record;
        }

        public Dictionary<string, string> Update(string table, string sysId, IDictionary<string, string> values, string user)
        {
            var record = Get(table, sysId);
            if (record == null)
            {
                return null;
            }

            foreach (var pair in values.Where(p => p.Key != "sys_id"))
            {
                record[pair.Key] = pair.Value;
            }

            record["sys_updated_on"] = DateTime.UtcNow.ToString(DateFormat, CultureInfo.InvariantCulture);
            record["sys_updated_by"] = user;
            record["sys_mod_count"] = (int.Parse(record["sys_mod_count"], CultureInfo.InvariantCulture) + 1).ToString(CultureInfo.InvariantCulture);
            return record;
        }

        public bool Delete(string table, string sysId) => Table(table).RemoveAll(r => r["sys_id"] == sysId) > 0;

        /// <summary>The records of the table that the encoded query selects, in its ORDERBY order.</summary>
        public List<Dictionary<string, string>> Query(string table, string encodedQuery)
        {
            var groups = new List<List<List<string[]>>>();
            var order = new List<Tuple<string, bool>>();
            foreach (var part in (encodedQuery ?? "").Split(new[] { "^NQ" }, StringSplitOptions.None))
            {
                // A group is an AND of terms; a term is an OR of conditions.
                var terms = new List<List<string[]>>();
                foreach (var token in part.Split('^').Where(t => t.Length > 0))
                {
                    if (token.StartsWith("ORDERBYDESC", StringComparison.Ordinal))
                        order.Add(Tuple.Create(token.Substring(11), false));
                    else if (token.StartsWith("ORDERBY", StringComparison.Ordinal))
                        order.Add(Tuple.Create(token.Substring(7), true));
                    else if (token.StartsWith("OR", StringComparison.Ordinal) && terms.Count > 0)
                        terms.Last().Add(Parse(token.Substring(2)));
                    else
                        terms.Add(new List<string[]> { Parse(token) });
                }

                groups.Add(terms);
            }

            IEnumerable<Dictionary<string, string>> rows = Table(table)
                .Where(r => groups.Any(g => g.All(term => term.Any(c => Matches(r, c)))));
            IOrderedEnumerable<Dictionary<string, string>> sorted = null;
            foreach (var key in order)
            {
                Func<Dictionary<string, string>, string> value = r => r.GetValueOrDefault(key.Item1) ?? "";
                // Every ORDERBY field sorts as ordinal text, so "10" comes before "9", unlike an
                // instance, which sorts number and date fields by value.
                sorted = sorted == null
                    ? (key.Item2 ? rows.OrderBy(value, StringComparer.Ordinal) : rows.OrderByDescending(value, StringComparer.Ordinal))
                    : (key.Item2 ? sorted.ThenBy(value, StringComparer.Ordinal) : sorted.ThenByDescending(value, StringComparer.Ordinal));
            }

            return (sorted ?? rows).ToList();
        }

        private static string[] Parse(string condition)
        {
            var end = 0;
            while (end < condition.Length && (char.IsLower(condition[end]) || char.IsDigit(condition[end]) || condition[end] == '_' || condition[end] == '.'))
            {
                end++;
            }

            var rest = condition.Substring(end);
            var op = Operators.FirstOrDefault(o => rest.StartsWith(o, StringComparison.Ordinal))
                ?? throw new ArgumentException($"Invalid encoded query condition '{condition}'");
            return new[] { condition.Substring(0, end), op, rest.Substring(op.Length) };
        }

        private static bool Matches(Dictionary<string, string> record, string[] condition)
        {
            var actual = record.GetValueOrDefault(condition[0]) ?? "";
            var expected = condition[2];
            switch (condition[1])
            {
                case "ISEMPTY": return actual.Length == 0;
                case "ISNOTEMPTY": return actual.Length > 0;
                case "=": return actual == expected;
                case "!=": return actual != expected;
                case "LIKE": return actual.IndexOf(expected, StringComparison.OrdinalIgnoreCase) >= 0;
                case "NOT LIKE": return actual.IndexOf(expected, StringComparison.OrdinalIgnoreCase) < 0;
                case "STARTSWITH": return actual.StartsWith(expected, StringComparison.OrdinalIgnoreCase);
                case "ENDSWITH": return actual.EndsWith(expected, StringComparison.OrdinalIgnoreCase);
                case "IN": return expected.Split(',').Contains(actual);
                case "NOT IN": return !expected.Split(',').Contains(actual);
                default:
                    if (actual.Length == 0) return false;
                    var compared = Compare(actual, expected);
                    return condition[1] == ">" ? compared > 0
                        : condition[1] == ">=" ? compared >= 0
                        : condition[1] == "<" ? compared < 0
                        : compared <= 0;
            }
        }

        /// <summary>Numbers compare as numbers, "yyyy-MM-dd HH:mm:ss" dates as dates, anything else as text.</summary>
        private static int Compare(string left, string right)
        {
            if (decimal.TryParse(left, NumberStyles.Number, CultureInfo.InvariantCulture, out var a)
                && decimal.TryParse(right, NumberStyles.Number, CultureInfo.InvariantCulture, out var b))
            {
                return a.CompareTo(b);
            }

            if (DateTime.TryParse(left, CultureInfo.InvariantCulture, DateTimeStyles.None, out var x)
                && DateTime.TryParse(right, CultureInfo.InvariantCulture, DateTimeStyles.None, out var y))
            {
                return x.CompareTo(y);
            }

            return string.CompareOrdinal(left, right);
        }
    }

    internal static class DictionaryExtensions
    {
        public static string GetValueOrDefault(this IDictionary<string, string> values, string key) =>
            values.TryGetValue(key, out var value) ? value : null;
    }
}
