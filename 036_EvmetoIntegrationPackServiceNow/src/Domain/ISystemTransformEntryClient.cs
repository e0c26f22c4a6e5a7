using System.Collections.Generic;

namespace Evmeto.IntegrationPack.ServiceNow.Domain
{
    /// <summary>
    /// Provides access to transform map entries.
    /// </summary>
    public interface ISystemTransformEntryClient
    {
        /// <summary>
        /// Gets all entries of a transform map.
        /// </summary>
        /// <param name="sysId">The system identifier of the transform map.</param>
        IEnumerable<TransformEntry> GetMapEntries(string sysId);
    }
}
