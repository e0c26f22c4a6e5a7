/*
 * JSON shape of a links block; its next member deserializes into a list of LinkUrl objects and
 * stays null when absent.
 */
using System.Collections.Generic;
using System.Diagnostics.CodeAnalysis;
using Newtonsoft.Json;

namespace Evmeto.BMC.Helix.Itsm.Core.Shared
{
    public sealed class Links
    {
        [SuppressMessage("Microsoft.Usage", "CA2227:CollectionPropertiesShouldBeReadOnly")]
        [JsonProperty("next")]
        [SuppressMessage("ReSharper", "CollectionNeverUpdated.Local")]
        public List<LinkUrl> Next { get; set; }
    }
}
