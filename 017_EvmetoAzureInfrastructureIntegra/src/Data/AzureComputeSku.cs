using System;
using System.Collections.Generic;
using System.Linq;
using Microsoft.Azure.Management.Compute.Fluent;
using Microsoft.Azure.Management.ResourceManager.Fluent.Core;

namespace Evmeto.Azure.Infrastructure.Integration.Data
{
    /// <summary>
    /// Read-only view over a compute SKU that exposes only its name and the names of its regions.
    /// </summary>
    public class AzureComputeSku : IAzureComputeSku
    {
        private readonly IComputeSku _sku;

        public AzureComputeSku(IComputeSku sku)
        {
            _sku = sku ?? throw new ArgumentNullException(nameof(sku));
        }

        public string Name => _sku.Name.Value;

        /// <summary>
        /// Evaluated lazily, so the regions are read again on each enumeration.
        /// </summary>
        public IEnumerable<string> Regions => _sku.Regions.Select(r => r.Name);
    }
}
