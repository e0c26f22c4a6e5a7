// Stand-in for Orchestrator's side of a run: the values, inputs, filters, requests and responses it hands an activity.
using System;
using System.Collections;
using System.Collections.Generic;
using System.ComponentModel;
using System.Globalization;
using System.Linq;
using System.Reflection;
using System.Text.RegularExpressions;
using Microsoft.SystemCenter.Orchestrator.Integration;

namespace Orchestrator.Host
{
    /// <summary>A value as Orchestrator keeps it: text, converted on request.</summary>
    public class RuntimeValue : IRuntimeValue
    {
        private readonly string value;

        public RuntimeValue(string value)
        {
            this.value = value;
        }

        public T As<T>() => (T)As(typeof(T));

        public object As(Type type) => Convert(value, type);

        public string AsString() => value;

        public bool AsBoolean() => As<bool>();
        public byte AsByte() => As<byte>();
        public sbyte AsSByte() => As<sbyte>();
        public short AsInt16() => As<short>();
        public ushort AsUInt16() => As<ushort>();
        public int AsInt32() => As<int>();
        public uint AsUInt32() => As<uint>();
        public long AsInt64() => As<long>();
        public ulong AsUInt64() => As<ulong>();
        public float AsSingle() => As<float>();
        public double AsDouble() => As<double>();
        public decimal AsDecimal() => As<decimal>();

        public DateTime AsDateTime() => As<DateTime>();


        public static object Convert(string text, Type type)
        {
            var target = Nullable.GetUnderlyingType(type) ?? type;
            if (target == typeof(string) || target == typeof(object)) return text;
            if (string.IsNullOrEmpty(text))
            {
                if (!type.IsValueType || Nullable.GetUnderlyingType(type) != null) return null;
                throw new FormatException($"An empty value can't be read as {type.Name}.");
            }
            if (target.IsEnum) return Enum.Parse(target, text, true);
            if (target == typeof(Guid)) return Guid.Parse(text);
            if (target == typeof(TimeSpan)) return TimeSpan.Parse(text, CultureInfo.InvariantCulture);
            if (target == typeof(System.IO.FileInfo)) return new System.IO.FileInfo(text);
            if (target == typeof(DateTime)) return DateTime.Parse(text, CultureInfo.InvariantCulture);
            if (target == typeof(System.Security.SecureString))
            {
                var secure = new System.Security.SecureString();
                foreach (var c in text) secure.AppendChar(c);
                return secure;
            }
            if (typeof(IConvertible).IsAssignableFrom(target)) return System.Convert.ChangeType(text, target, CultureInfo.InvariantCulture);
            return TypeDescriptor.GetConverter(target).ConvertFromInvariantString(text);
        }
    }

    public class InputCollection : IInputCollection
    {
        private readonly Dictionary<string, IRuntimeValue> values;

        public InputCollection(IDictionary<string, string> inputs)
        {
            values = inputs.ToDictionary(i => i.Key, i => (IRuntimeValue)new RuntimeValue(i.Value));
        }

        public IRuntimeValue this[string name] =>
            values.TryGetValue(name, out var value) ? value : throw new KeyNotFoundException($"The input '{name}' is not set.");

        public bool Contains(string name) => values.ContainsKey(name);

        public IEnumerable<string> Names => values.Keys;

        public IEnumerator<KeyValuePair<string, IRuntimeValue>> GetEnumerator() => values.GetEnumerator();

        IEnumerator IEnumerable.GetEnumerator() => GetEnumerator();
    }

    public class FilterCriteria : IFilterCriteria
    {
        public FilterCriteria(string name, Relation relation, string value)
        {
            Name = name;
            Relation = relation;
            Value = new RuntimeValue(value);
        }

        public string Name { get; }
        public Relation Relation { get; }
        public IRuntimeValue Value { get; }

        /// <summary>Whether a published value meets this criterion, compared as a number or date where both sides read as one.</summary>
        public bool Matches(object published)
        {
            var left = published is DateTime d ? d.ToString("o") : System.Convert.ToString(published, CultureInfo.InvariantCulture) ?? string.Empty;
            var right = Value.AsString() ?? string.Empty;
            int Compare()
            {
                if (double.TryParse(left, NumberStyles.Any, CultureInfo.InvariantCulture, out var l) && double.TryParse(right, NumberStyles.Any, CultureInfo.InvariantCulture, out var r)) return l.CompareTo(r);
                if (DateTime.TryParse(left, CultureInfo.InvariantCulture, DateTimeStyles.None, out var ld) && DateTime.TryParse(right, CultureInfo.InvariantCulture, DateTimeStyles.None, out var rd)) return ld.CompareTo(rd);
                return string.Compare(left, right, StringComparison.OrdinalIgnoreCase);
            }
            switch (Relation)
            {
                case Relation.EqualTo: return Compare() == 0;
                case Relation.NotEqualTo: return Compare() != 0;
                case Relation.Contains: return left.IndexOf(right, StringComparison.OrdinalIgnoreCase) >= 0;
                case Relation.DoesNotContain: return left.IndexOf(right, StringComparison.OrdinalIgnoreCase) < 0;
                case Relation.StartsWith: return left.StartsWith(right, StringComparison.OrdinalIgnoreCase);
                case Relation.EndsWith: return left.EndsWith(right, StringComparison.OrdinalIgnoreCase);
                case Relation.DoesNotStartWith: return !left.StartsWith(right, StringComparison.OrdinalIgnoreCase);
                case Relation.DoesNotEndWith: return !left.EndsWith(right, StringComparison.OrdinalIgnoreCase);
                case Relation.Matches: return Regex.IsMatch(left, right);
                case Relation.DoesNotMatch: return !Regex.IsMatch(left, right);
                case Relation.LessThan: case Relation.Before: return Compare() < 0;
                case Relation.LessThanOrEqualTo: return Compare() <= 0;
                case Relation.GreaterThan: case Relation.After: return Compare() > 0;
                case Relation.GreaterThanOrEqualTo: return Compare() >= 0;
                default: throw new NotSupportedException($"Relation {Relation} is not supported.");
            }
        }
    }

    public class FilterCollection : IFilterCollection
    {
        private readonly List<IFilterCriteria> filters;

        public FilterCollection(IEnumerable<IFilterCriteria> filters)
        {
            this.filters = filters.ToList();
        }

        public int Count => filters.Count;

        /// <summary>Whether every filter on this name is met by the value.</summary>
        public bool Matches(string name, object value) => filters.Where(f => f.Name == name).All(f => f.Matches(value));

        /// <summary>Whether an item's outputs meet every filter.</summary>
        public bool Matches(object value)
        {
            var outputs = ActivityResponse.ItemOf(value);
            return filters.All(f => outputs.Where(o => o.Key == f.Name).Any(o => f.Matches(o.Value)));
        }

        public IEnumerator<IFilterCriteria> GetEnumerator() => filters.GetEnumerator();

        IEnumerator IEnumerable.GetEnumerator() => GetEnumerator();
    }

    public class ActivityRequest : IActivityRequest, IRedesignRequest
    {
        public string ChangedPropertyName { get; set; }

        public ActivityRequest(IDictionary<string, string> inputs, IEnumerable<IFilterCriteria> filters = null)
        {
            Inputs = new InputCollection(inputs);
            Filters = new FilterCollection(filters ?? Enumerable.Empty<IFilterCriteria>());
        }

        public IInputCollection Inputs { get; }
        public IFilterCollection Filters { get; }
        public IInputCollection RedesignInputs => Inputs;
    }

    /// <summary>Collects what an activity publishes: single values, and items (objects whose [ActivityOutput] properties are the data).</summary>
    public class ActivityResponse : IActivityResponse
    {
        private readonly IFilterCollection filters;
        private readonly bool filtering;

        public ActivityResponse(IFilterCollection filters = null)
        {
            this.filters = filters;
        }

        private ActivityResponse(ActivityResponse owner)
        {
            filters = owner.filters;
            filtering = true;
            Published = owner.Published;
            Items = owner.Items;
            Log = owner.Log;
        }

        public List<KeyValuePair<string, object>> Published { get; } = new List<KeyValuePair<string, object>>();
        public List<List<KeyValuePair<string, object>>> Items { get; } = new List<List<KeyValuePair<string, object>>>();
        public List<string> Log { get; } = new List<string>();

        public void Publish(string name, object value) => Published.Add(new KeyValuePair<string, object>(name, value));

        /// <summary>Publishes one item; a filtering response keeps only items that meet every filter of the request.</summary>
        public void Publish(object data) => Add(ItemOf(data));

        public void Publish(IDictionary values) => Add(ItemOf(values));

        private bool Add(List<KeyValuePair<string, object>> item)
        {
            if (filtering && filters != null && !filters.All(f => item.Where(o => o.Key == f.Name).Any(o => f.Matches(o.Value)))) return false;
            Items.Add(item);
            return true;
        }

        public int PublishRange(IEnumerable items) => items.Cast<object>().Count(item => Add(ItemOf(item)));

        public int PublishRange(string name, IEnumerable values)
        {
            var count = 0;
            foreach (var value in values) { Publish(name, value); count++; }
            return count;
        }

        public void LogInfoMessage(string message) => Log.Add("info: " + message);
        public void LogWarningMessage(string message) => Log.Add("warning: " + message);
        public void LogErrorMessage(string message) => Log.Add("error: " + message);
        /// <summary>
        /// Events go into the same Log list as messages and are only printed by the host; in
        /// Orchestrator, reported events appear as platform events, apart from the activity's log.
        /// </summary>
        public void ReportInfoEvent(string summary, string details) => Log.Add($"event info: {summary}: {details}");
        public void ReportWarningEvent(string summary, string details) => Log.Add($"event warning: {summary}: {details}");
        public void ReportErrorEvent(string summary, string details) => Log.Add($"event error: {summary}: {details}");

        public IActivityResponse WithFiltering() => new ActivityResponse(this);

        /// <summary>A published item: a dictionary's entries, or an object's outputs.</summary>
        public static List<KeyValuePair<string, object>> ItemOf(object data) =>
            data is IDictionary values
                ? values.Keys.Cast<object>().Select(k => new KeyValuePair<string, object>(k.ToString(), values[k])).ToList()
                : Outputs(data).ToList();

        /// <summary>The [ActivityOutput] properties of an object, by their output names; nested [ActivityData] objects are spread out.</summary>
        public static IEnumerable<KeyValuePair<string, object>> Outputs(object data)
        {
            foreach (var property in data.GetType().GetProperties(BindingFlags.Public | BindingFlags.Instance))
            {
                var output = property.GetCustomAttribute<ActivityOutputAttribute>();
                var filter = property.GetCustomAttribute<ActivityFilterAttribute>();
                if (output == null && filter == null) continue;
                var value = property.GetValue(data);
                if (value != null && value.GetType().GetCustomAttribute<ActivityDataAttribute>() != null)
                {
                    foreach (var inner in Outputs(value)) yield return inner;
                    continue;
                }
                yield return new KeyValuePair<string, object>(output?.Name ?? filter.Name ?? property.Name, value);
            }
        }
    }
}
