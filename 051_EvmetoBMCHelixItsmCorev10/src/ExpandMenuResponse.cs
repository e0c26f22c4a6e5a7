/*
 * Wraps the items of a menu expansion reply; Items is created empty on first read, so it never
 * returns null.
 */
namespace Evmeto.BMC.Helix.Itsm.Core.v10
{
    using System.Collections.Generic;
    using Newtonsoft.Json;

    public sealed class ExpandMenuResponse
    {
        private List<CharacterMenuItem> _items;

        [JsonProperty("items")]
        public List<CharacterMenuItem> Items
        {
            get => _items ?? (_items = new List<CharacterMenuItem>());
            set => _items = value;
        }
    }
}
