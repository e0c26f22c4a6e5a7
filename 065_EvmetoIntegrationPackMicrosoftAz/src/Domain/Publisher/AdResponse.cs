/*
 * Holds the rows returned by an AD query. Each row is a dictionary from field name to value, and
 * `Publisher` reads its fields by key.
 */
using System.Collections.Generic;

namespace Evmeto.IntegrationPack.Microsoft.Azure.Ad.Domain.Publisher
{
    public class AdResponse
    {
        public AdResponse(ICollection<Dictionary<string, object>> adObjects)
        {
            AdObjects = adObjects;
        }

        public ICollection<Dictionary<string, object>> AdObjects { get; }
    }
}
