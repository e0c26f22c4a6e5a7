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

        public RuntimeValue(string name, string value)
        {
            Name = name;
            this.value = value;
        }

        public string Name { get; }

        public T As<T>() => (T)As(typeof(T));

        public object As(Type type) => Convert(value, type);

        public string AsString() => value;

        public int AsInt32() => As<int>();

        public bool AsBoolean() => As<bool>();

        public DateTime AsDateTime() => As<DateTime>();

        public override string ToString() => value;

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
        private readonly List<IRuntimeValue> values;

        public InputCollection(IDictionary<string, string> inputs)
        {
            values = inputs.Select(i => (IRuntimeValue)new RuntimeValue(i.Key, i.Value)).ToList();
        }

        public IRuntimeValue this[string name] =>
            values.FirstOrDefault(v => v.Name == name) ?? throw new KeyNotFoundException($"The input '{name}' is not set.");

        public bool Contains(string name) => values.Any(v => v.Name == name);

        public IEnumerator<IRuntimeValue> GetEnumerator() => values.GetEnumerator();

        IEnumerator IEnumerable.GetEnumerator() => GetEnumerator();
    }

    public class FilterCriteria : IFilterCriteria
    {
        public FilterCriteria(string name, Relation relation, string value)
        {
            Name = name;
            Relation = relation;
            Value = new RuntimeValue(name, value);
        }

        public string Name { get; }
        public Relation Relation { get; }
        public IRuntimeValue Value { get; }

        /// <summary>Whether a published value meets this criterion, compared as a number or date where both sides read as one.</summary>
        public bool IsMetBy(object published)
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

        public bool Contains(string name) => filters.Any(f => f.Name == name);

        public IEnumerator<IFilterCriteria> GetEnumerator() => filters.GetEnumerator();

        IEnumerator IEnumerable.GetEnumerator() => GetEnumerator();
    }

    public class ActivityRequest : IActivityRequest, IRedesignRequest
    {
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
        }

        public List<KeyValuePair<string, object>> Published { get; } = new List<KeyValuePair<string, object>>();
        public List<List<KeyValuePair<string, object>>> Items { get; } = new List<List<KeyValuePair<string, object>>>();

        public void Publish(string name, object value) => Published.Add(new KeyValuePair<string, object>(name, value));

        /// <summary>Publishes one item; a filtering response keeps only items that meet every filter of the request.</summary>
        public void Publish(object data)
        {
            var item = Outputs(data).ToList();
            if (!filtering || filters == null || filters.All(f => item.Where(o => o.Key == f.Name).Any(o => ((FilterCriteria)f).IsMetBy(o.Value))))
            {
                Items.Add(item);
            }
        }

        public void PublishRange(IEnumerable items)
        {
            foreach (var item in items) Publish(item);
        }

        public IActivityResponse WithFiltering() => new ActivityResponse(this);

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
