// Stand-in for the Integration Module designer host: the design context it hands a module's
// DiscoveryGateway, carrying the activity name, the property that changed and the connection and design
// properties, and recording what the designer adds.
using System;
using System.Collections.Generic;
using System.Linq;
using Evmeto.IntegrationModule.Discovery;

namespace PowerShell.Host.Design
{
    public sealed class DesignContext : IDesignContext
    {
        public DesignContext(string activityName, IDictionary<string, string> properties, string changedProperty = null)
        {
            ActivityName = activityName;
            Properties = properties ?? new Dictionary<string, string>();
            ChangedProperty = changedProperty;
        }

        public string ActivityName { get; }
        public string ChangedProperty { get; }
        public IDictionary<string, string> Properties { get; }

        /// <summary>Parameters, discoveries, filters and outputs, in the order added.</summary>
        public IList<DesignedItem> Items { get; } = new List<DesignedItem>();

        public IList<Type> OutputTypes { get; } = new List<Type>();

        public IEnumerable<DesignedItem> Parameters => Items.Where(i => i.Kind == "parameter");

        public IActivityParameterBuilder AddParameter(string id) => Add("parameter", id);
        public IDiscoveryParameterBuilder AddDiscovery(string id) => Add("discovery", id);
        public IActivityFilterBuilder AddFilter(string id) => Add("filter", id);
        public IActivityOutputBuilder AddOutput(string id) => Add("output", id);

        public IDesignContext AddOutputType(Type type)
        {
            OutputTypes.Add(type);
            return this;
        }

        public bool HasPropertyChanged(string name) => string.Equals(ChangedProperty, name, StringComparison.OrdinalIgnoreCase);

        public IEnumerable<string> Lines() =>
            new[] { $"activity: {ActivityName}" }
                .Concat(Items.Select(i => i.Line()))
                .Concat(OutputTypes.Select(t => $"output type: {t.FullName}"));

        private DesignedItem Add(string kind, string id)
        {
            var item = new DesignedItem(kind, id);
            Items.Add(item);
            return item;
        }
    }
}
