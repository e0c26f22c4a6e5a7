using System.Collections.Generic;
using Evmeto.IntegrationPack.ServiceNow.Data;

namespace Evmeto.IntegrationPack.ServiceNow.Domain
{
    /// <summary>
    /// Provides access to transform maps.
    /// </summary>
    public interface ISystemTransformMapClient
    {
        /// <summary>
        /// Gets all transform maps for a source table.
        /// </summary>
        /// <param name="importSet">The import set.</param>
        IEnumerable<TransformMap> GetTransformMapsForSourceTable(string importSet);
    }
}
