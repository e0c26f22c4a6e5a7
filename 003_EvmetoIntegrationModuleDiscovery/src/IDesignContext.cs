/*
 * Design-time context: it exposes the activity name, its current properties and which property
 * changed. Its Add methods return builders for parameters, discovery inputs, filters and outputs.
 */
namespace Evmeto.IntegrationModule.Discovery
{
    using System;
    using System.Collections.Generic;

    public interface IDesignContext
    {
        string ActivityName { get; }

        string ChangedProperty { get; }

        IDictionary<string, string> Properties { get; }

        IActivityParameterBuilder AddParameter(string id);

        IDiscoveryParameterBuilder AddDiscovery(string id);

        IActivityFilterBuilder AddFilter(string id);

        IActivityOutputBuilder AddOutput(string id);

        IDesignContext AddOutputType(Type type);

        bool HasPropertyChanged(string name);
    }
}
