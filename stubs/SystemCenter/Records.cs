// Stand-in helpers for the Configuration Manager and Operations Manager stand-ins: the objects their cmdlets
// write are PSObjects with note properties, matched the way those cmdlets match -Name (wildcards, any case).
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Management.Automation;
using System.Text.RegularExpressions;

namespace SystemCenter.Stub
{
    public static class Records
    {
        public static PSObject New(params object[] pairs)
        {
            var record = new PSObject(new PSCustomObject());
            for (var i = 0; i < pairs.Length; i += 2)
                record.Properties.Add(new PSNoteProperty((string)pairs[i], pairs[i + 1]));
            return record;
        }

        public static object Get(this PSObject record, string name) => record.Properties[name]?.Value;

        public static void Set(this PSObject record, string name, object value)
        {
            var property = record.Properties[name];
            if (property == null) record.Properties.Add(new PSNoteProperty(name, value));
            else property.Value = value;
        }

        /// <summary>A parameter's values: one value or an array of them, as text.</summary>
        public static string[] Values(this IDictionary<string, object> parameters, string name) =>
            !parameters.TryGetValue(name, out var value) || value == null ? null
            : value is string text ? new[] { text }
            : value is IEnumerable list ? list.Cast<object>().Select(Convert.ToString).ToArray()
            : new[] { Convert.ToString(value) };

        public static string Value(this IDictionary<string, object> parameters, string name) => parameters.Values(name)?.FirstOrDefault();

        public static bool Switch(this IDictionary<string, object> parameters, string name) =>
            parameters.TryGetValue(name, out var value) && (value is SwitchParameter s ? s.IsPresent : value is bool b && b);

        public static bool Like(object value, string pattern) =>
            value != null && Regex.IsMatch(Convert.ToString(value), "^" + Regex.Escape(pattern).Replace(@"\*", ".*").Replace(@"\?", ".") + "$", RegexOptions.IgnoreCase);

        /// <summary>Keeps the records whose property matches one of the parameter's patterns; no parameter keeps all.</summary>
        public static IEnumerable<PSObject> Where(this IEnumerable<PSObject> records, IDictionary<string, object> parameters, string parameter, string property)
        {
            var patterns = parameters.Values(parameter);
            return patterns == null ? records : records.Where(r => patterns.Any(p => Like(r.Get(property), p)));
        }
    }
}
