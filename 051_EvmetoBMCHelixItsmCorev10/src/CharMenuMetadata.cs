/*
 * Holds a character menu's name and menu type as read from JSON; ToString yields the name.
 */
namespace Evmeto.BMC.Helix.Itsm.Core.v10
{
    using Newtonsoft.Json;

    public sealed class CharMenuMetadata
    {
        [JsonProperty("name")]
        public string Name { get; set; }

        [JsonProperty("menu_type")]
        public CharMenuType MenuType { get; set; }

        public override string ToString()
        {
            return Name;
        }
    }
}
