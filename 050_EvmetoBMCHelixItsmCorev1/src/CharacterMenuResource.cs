/*
 * Supplies the values of a named character menu by asking the shared legacy client first for the
 * menu's metadata and then, by menu id, for its entries.
 */
using System.Collections.Generic;
using System.Linq;
using EnsureThat;
using Evmeto.BMC.Helix.Itsm.Core.Shared;

// ReSharper disable once CheckNamespace
namespace Evmeto.BMC.Helix.Itsm.Core.v1
{
    public sealed class CharacterMenuResource : CharacterMenuResourceBase
    {
        private readonly LegacyHelixClient _client;

        public CharacterMenuResource(LegacyHelixClient client, string menuName)
            : base(menuName)
        {
            _client = Ensure.Any.IsNotNull(client, nameof(client));
        }

        protected override IEnumerable<string> GetValuesCore()
        {
            var menu = _client.GetCharMenuMetadata(Name);
            // Only a List menu yields values, and each entry contributes its Value, not its Label.
            // A menu the client does not find (null metadata) and any other menu type give an
            // empty sequence rather than an error.
            return menu?.MenuType == CharMenuType.List
                    ? _client.GetCharMenuValues(menu.MenuId).Select(x => x.Value)
                    : Enumerable.Empty<string>();
        }
    }
}
