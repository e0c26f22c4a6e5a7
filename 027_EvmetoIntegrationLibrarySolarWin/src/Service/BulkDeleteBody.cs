/*
 * Request body for the BulkDelete call; the lower-case uris property name is the JSON field that
 * is sent.
 */
using System.Collections.Generic;
using System.Linq;

namespace Evmeto.IntegrationLibrary.SolarWinds.Service
{
    internal class BulkDeleteBody
    {
        public BulkDeleteBody(IEnumerable<string> swisUriList)
        {
            this.uris = swisUriList.ToArray();
        }

        public string[] uris { get; set; }
    }
}
