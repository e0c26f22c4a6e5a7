/*
 * JSON shape of a link object; its href member is read into Link as plain text.
 */
using Newtonsoft.Json;

namespace Evmeto.BMC.Helix.Itsm.Core.Shared
{
    public sealed class LinkUrl
    {
        [JsonProperty("href")]
        [System.Diagnostics.CodeAnalysis.SuppressMessage("Microsoft.Performance", "CA1056:UriPropertiesShouldNotBeStrings", Justification = "ARS format")]
        public string Link { get; set; }
    }
}
