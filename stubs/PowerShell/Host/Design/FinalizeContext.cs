// Stand-in for the Integration Module designer host: the finalize context it hands a module's
// DiscoveryGateway, carrying the activity name, the properties, the parameters and filters the user set,
// and recording the parameter set chosen and where each command parameter takes its value from.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using Evmeto.IntegrationModule.Discovery;

namespace PowerShell.Host.Design
{
    /// <summary>A filter the user set in the designer: its id, operator name and value.</summary>
    public sealed class FilterValue
    {
        public FilterValue(string id, string @operator, object value)
        {
            Id = id;
            Operator = @operator;
            Value = value;
        }

        public string Id { get; }
        public string Operator { get; }
        public object Value { get; }
    }

    public sealed class FinalizeContext : IFinalizeContext
    {
        private readonly IDictionary<string, object> _parameters;
        private readonly IList<FilterValue> _filters;
        private readonly ICollection<string> _dynamicParameters;

        /// <param name="parameters">The activity parameters the user set, each with its value (the value may be null).</param>
        /// <param name="filters">The filters the user set.</param>
        /// <param name="dynamicParameters">The parameters designed as dynamic, which a hashtable expression collects.</param>
        public FinalizeContext(string activityName, IDictionary<string, string> properties, IDictionary<string, object> parameters,
            IEnumerable<FilterValue> filters, IEnumerable<string> dynamicParameters)
        {
            ActivityName = activityName;
            Properties = properties ?? new Dictionary<string, string>();
            _parameters = parameters ?? new Dictionary<string, object>();
            _filters = (filters ?? Enumerable.Empty<FilterValue>()).ToList();
            _dynamicParameters = new HashSet<string>(dynamicParameters ?? Enumerable.Empty<string>());
        }

        public string ActivityName { get; }
        public IDictionary<string, string> Properties { get; }

        /// <summary>The parameter set chosen last, or null while none is.</summary>
        public string ParameterSet { get; private set; }

        /// <summary>Each command parameter with the PowerShell text of its value, in the order set.</summary>
        public IList<KeyValuePair<string, string>> Mappings { get; } = new List<KeyValuePair<string, string>>();

        public ICommandActivityBuilder UseParameterSet(string name)
        {
            ParameterSet = name;
            return new CommandBuilder(this);
        }

        public bool IsParameterSet(string id) => _parameters.ContainsKey(id);
        public bool IsFilterSet(string id) => _filters.Any(f => f.Id == id);
        public IEnumerable<string> ListFiltersThatAreSet() => _filters.Select(f => f.Id).Distinct().ToList();
        public IEnumerable<string> ListParametersThatAreSet() => _parameters.Keys.ToList();

        public IEnumerable<string> Lines() =>
            new[] { $"activity: {ActivityName}", $"parameter set: {ParameterSet}" }
                .Concat(Mappings.Select(m => $"-{m.Key} {m.Value}"));

        /// <summary>
        /// A value as PowerShell text: through the format provider with the parameter or filter id as
        /// the format string (as "{0:id}"), or else as a plain literal.
        /// </summary>
        private static string Format(object value, string id, IFormatProvider formatProvider) =>
            formatProvider != null ? string.Format(formatProvider, "{0:" + id + "}", value) : Literal(value);

        private static string Literal(object value)
        {
            switch (value)
            {
                case null: return "$null";
                case bool b: return b ? "$true" : "$false";
                case string s: return Quote(s);
                case IFormattable f: return f.ToString(null, CultureInfo.InvariantCulture);
                default: return Quote(value.ToString());
            }
        }

        private static string Quote(string value) => "'" + value.Replace("'", "''") + "'";

        private static string Variable(string name) =>
            name.All(c => char.IsLetterOrDigit(c) || c == '_') ? "$" + name : "${" + name + "}";

        private sealed class CommandBuilder : ICommandActivityBuilder, ICommandParameterBuilder
        {
            private readonly FinalizeContext _context;
            private string _name;
            private string _tag;

            public CommandBuilder(FinalizeContext context)
            {
                _context = context;
            }

            public ICommandParameterBuilder SetParameter(string name)
            {
                _name = name;
                _tag = null;
                return this;
            }

            public ICommandParameterBuilder UsingTag(string name)
            {
                _tag = name;
                return this;
            }

            public ICommandActivityBuilder ToConstantValue(object value) => Map(Literal(value));

            public ICommandActivityBuilder ToPowerShellExpression(string expression) => Map(expression);

            public ICommandActivityBuilder ToParameter(string name) => ToParameter(name, null);

            /// <summary>The parameter's value when the user set one, else the variable that carries it at run time.</summary>
            public ICommandActivityBuilder ToParameter(string name, IFormatProvider formatProvider) =>
                Map(_context._parameters.TryGetValue(name, out var value) ? Format(value, name, formatProvider) : Variable(name));

            public ICommandActivityBuilder ToFilterExpression(IFormatProvider formatProvider) =>
                Map("@(" + string.Join(", ", _context._filters.Select(f =>
                    $"[pscustomobject]@{{ id = {Quote(f.Id)}; op = {Quote(f.Operator)}; value = {Format(f.Value, f.Id, formatProvider)} }}")) + ")");

            public ICommandActivityBuilder ToHashTableExpression(IFormatProvider formatProvider) =>
                Map("@{ " + string.Join("; ", _context._parameters
                    .Where(p => _context._dynamicParameters.Contains(p.Key))
                    .Select(p => $"{Quote(p.Key)} = {Format(p.Value, p.Key, formatProvider)}")) + " }");

            private ICommandActivityBuilder Map(string value)
            {
                _context.Mappings.Add(new KeyValuePair<string, string>(_name, _tag == null ? value : $"{value} [tag {_tag}]"));
                return this;
            }
        }
    }
}
