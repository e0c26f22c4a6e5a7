/*
 * Describes a character menu read from JSON by id, name and menu type, and prints as its name so a
 * menu shows as it is called.
 */
using Newtonsoft.Json;

// ReSharper disable once CheckNamespace
namespace Evmeto.BMC.Helix.Itsm.Core.v1
{
    public sealed class CharMenuMetadata
    {
        [JsonProperty("Char Menu ID")]
        public int MenuId { get; set; }

        [JsonProperty("name")]
        public string Name { get; set; }

        [JsonProperty("menuType")]
        public CharMenuType MenuType { get; set; }

        public override string ToString()
        {
            return Name;
        }
    }
}
