/*
 * Adapts a compute resource SKU to IAzureComputeSku, passing its name through and rejecting a null
 * SKU at construction.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Azure.ResourceManager.Compute.Models;

namespace Evmeto.Azure.Infrastructure.Integration.Data
{
    public class AzureComputeSku : IAzureComputeSku
    {
        private readonly ComputeResourceSku _sku;

        public AzureComputeSku(ComputeResourceSku sku)
        {
            _sku = sku ?? throw new ArgumentNullException(nameof(sku));
        }

        public string Name => _sku.Name;

        /// <summary>
        /// Deferred: the location names are projected again each time the sequence is enumerated.
        /// </summary>
        public IEnumerable<string> Regions => _sku.Locations.Select(r => r.Name);
    }
}
