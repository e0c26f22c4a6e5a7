using System.Collections.Generic;

namespace Evmeto.Azure.Infrastructure.Integration.Data
{
    /// <summary>
    /// Basic Azure Compute SKU
    /// </summary>
    public interface IAzureComputeSku
    {
        string Name { get; }
        /// <summary>
        /// Regions is an enumerable; one SKU may be offered in several regions.
        /// </summary>
        IEnumerable<string> Regions { get; }
    }
}
