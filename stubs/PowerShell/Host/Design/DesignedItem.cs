// Stand-in for the Integration Module designer host: one parameter, discovery, filter or output that a
// module's designer adds, with the settings and options it gives it, in the order given.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using Evmeto.IntegrationModule.Discovery;

namespace PowerShell.Host.Design
{
    public sealed class DesignedItem : IActivityParameterBuilder, IDiscoveryParameterBuilder, IActivityFilterBuilder,
        IActivityOutputBuilder, IOptionBuilder
    {
        public DesignedItem(string kind, string id)
        {
            Kind = kind;
            Id = id;
        }

        public string Kind { get; }
        public string Id { get; }

        /// <summary>Each setting by name (DataType, DisplayName, Mandatory, Operators, ...); a later call replaces the value.</summary>
        public IDictionary<string, object> Settings { get; } = new Dictionary<string, object>();

        /// <summary>The option values offered, each with the display name given to it (or null).</summary>
        public IList<KeyValuePair<object, string>> Options { get; } = new List<KeyValuePair<object, string>>();

        public string Line()
        {
            var parts = Settings.Select(s => $"{s.Key}={Format(s.Value)}").ToList();
            if (Options.Count > 0)
                parts.Add("Options=[" + string.Join(", ", Options.Select(o => o.Value == null ? Format(o.Key) : $"{Format(o.Key)} ({o.Value})")) + "]");
            return $"{Kind} {Id}" + (parts.Count > 0 ? ": " + string.Join(", ", parts) : "");
        }

        internal static string Format(object value) =>
            value is Type type ? type.FullName : Convert.ToString(value, CultureInfo.InvariantCulture);

        private DesignedItem Set(string name, object value)
        {
            Settings[name] = value;
            return this;
        }

        private DesignedItem AddOptions(IEnumerable<object> values)
        {
            foreach (var value in values ?? Enumerable.Empty<object>()) Options.Add(new KeyValuePair<object, string>(value, null));
            return this;
        }

        private DesignedItem AddOption(object value) => AddOptions(new[] { value });

        IActivityParameterBuilder IActivityParameterBuilder.AllowEmptyString(bool value) => Set("AllowEmptyString", value);
        IActivityParameterBuilder IActivityParameterBuilder.AllowNull(bool value) => Set("AllowNull", value);
        IActivityParameterBuilder IActivityParameterBuilder.IsDynamic(bool value) => Set("Dynamic", value);
        IActivityParameterBuilder IActivityParameterBuilder.IsMandatory(bool value) => Set("Mandatory", value);
        IActivityParameterBuilder IActivityParameterBuilder.IsSecure(bool value) => Set("Secure", value);
        IActivityParameterBuilder IActivityParameterBuilder.WithDataType(Type type) => Set("DataType", type);
        IActivityParameterBuilder IActivityParameterBuilder.WithDefaultValue(object value) => Set("DefaultValue", value);
        IActivityParameterBuilder IActivityParameterBuilder.WithDescription(string value) => Set("Description", value);
        IActivityParameterBuilder IActivityParameterBuilder.WithDisplayName(string value) => Set("DisplayName", value);
        IOptionBuilder IActivityParameterBuilder.WithOption(object value) => AddOption(value);
        IActivityParameterBuilder IActivityParameterBuilder.WithOptions(params object[] values) => AddOptions(values);
        IActivityParameterBuilder IActivityParameterBuilder.WithOptions(IEnumerable<object> values) => AddOptions(values);
        IActivityParameterBuilder IActivityParameterBuilder.WithTag(string value) => Set("Tag", value);
        IActivityParameterBuilder IActivityParameterBuilder.WithValues(IEnumerable<object> values) => AddOptions(values);
        IActivityParameterBuilder IActivityParameterBuilder.WithValues(params object[] values) => AddOptions(values);

        IDiscoveryParameterBuilder IDiscoveryParameterBuilder.IsOptional(bool value) => Set("Optional", value);
        IDiscoveryParameterBuilder IDiscoveryParameterBuilder.WithDescription(string description) => Set("Description", description);
        IDiscoveryParameterBuilder IDiscoveryParameterBuilder.WithFileBrowser(string filter) => Set("FileBrowser", filter ?? "*");
        IDiscoveryParameterBuilder IDiscoveryParameterBuilder.WithFolderBrowser() => Set("FolderBrowser", true);
        IOptionBuilder IDiscoveryParameterBuilder.WithOption(object value) => AddOption(value);
        IDiscoveryParameterBuilder IDiscoveryParameterBuilder.WithOptions(params object[] values) => AddOptions(values);
        IDiscoveryParameterBuilder IDiscoveryParameterBuilder.WithOptions(IEnumerable<object> values) => AddOptions(values);
        IDiscoveryParameterBuilder IDiscoveryParameterBuilder.WithValue(object value) => Set("Value", value);
        IDiscoveryParameterBuilder IDiscoveryParameterBuilder.WithValues(IEnumerable<object> values) => AddOptions(values);
        IDiscoveryParameterBuilder IDiscoveryParameterBuilder.WithValues(params object[] values) => AddOptions(values);

        IActivityFilterBuilder IActivityFilterBuilder.WithDataType(Type type) => Set("DataType", type);
        IActivityFilterBuilder IActivityFilterBuilder.WithDisplayName(string value) => Set("DisplayName", value);
        IActivityFilterBuilder IActivityFilterBuilder.WithIgnoreCase() => Set("IgnoreCase", true);
        IActivityFilterBuilder IActivityFilterBuilder.WithOperators(FilterOperator value) => Set("Operators", value);
        IOptionBuilder IActivityFilterBuilder.WithOption(object value) => AddOption(value);
        IActivityFilterBuilder IActivityFilterBuilder.WithOptions(params object[] values) => AddOptions(values);
        IActivityFilterBuilder IActivityFilterBuilder.WithOptions(IEnumerable<object> values) => AddOptions(values);
        IActivityFilterBuilder IActivityFilterBuilder.WithValues(IEnumerable<object> values) => AddOptions(values);

        IActivityOutputBuilder IActivityOutputBuilder.WithDataType(Type value) => Set("DataType", value);
        IActivityOutputBuilder IActivityOutputBuilder.WithDescription(string value) => Set("Description", value);
        IActivityOutputBuilder IActivityOutputBuilder.WithDisplayName(string value) => Set("DisplayName", value);

        IOptionBuilder IOptionBuilder.WithOption(object value) => AddOption(value);

        /// <summary>Names the option added last.</summary>
        IOptionBuilder IOptionBuilder.WithDisplayName(string displayName)
        {
            var last = Options.Count - 1;
            if (last < 0) throw new InvalidOperationException("WithDisplayName needs an option before it.");
            Options[last] = new KeyValuePair<object, string>(Options[last].Key, displayName);
            return this;
        }
    }
}
