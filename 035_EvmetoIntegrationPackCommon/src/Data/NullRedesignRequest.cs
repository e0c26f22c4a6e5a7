using Microsoft.SystemCenter.Orchestrator.Integration;

namespace Evmeto.IntegrationPack.Common.Data
{
    /// <summary>
    /// Provides a non-op member for <see cref="IRedesignRequest"/>.
    /// </summary>
    public class NullRedesignRequest : IRedesignRequest
    {
        /// <summary>
        /// Gets the redesign inputs.
        /// </summary>
        /// <value>
        /// The redesign inputs.
        /// </value>
        public IInputCollection RedesignInputs
        {
            // This always returns an empty input whose lookups give NullRuntimeValue.
            get { return NullInputCollection.Instance; }
        }

        /// <summary>
        /// Gets the name of the property that changed.
        /// </summary>
        /// <value>
        /// The name of the changed property.
        /// </value>
        public string ChangedPropertyName
        {
            // An empty string, not null, means no property changed.
            get { return string.Empty; }
        }

        public static readonly NullRedesignRequest Instance = new NullRedesignRequest();
    }
}
