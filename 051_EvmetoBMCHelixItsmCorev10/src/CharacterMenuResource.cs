/*
 * Supplies a character menu's values in two requests: it first asks the client for the menu's
 * metadata and, only for a list menu, asks again to expand it. Every other menu type yields an
 * empty sequence without expanding.
 */
namespace Evmeto.BMC.Helix.Itsm.Core.v10
{
    using System.Collections.Generic;
    using Evmeto.BMC.Helix.Itsm.Core.Shared;

    public class CharacterMenuResource : CharacterMenuResourceBase
    {
        private readonly HelixClient _client;

        public CharacterMenuResource(HelixClient client, string menuName) : base(menuName)
        {
            _client = EnsureThat.Ensure.Any.IsNotNull(client, nameof(client));
        }

        protected override IEnumerable<string> GetValuesCore()
        {
            var metadata = _client.GetCharMenuMetadata(Name);
            if (metadata.MenuType != CharMenuType.List)
            {
                return new string[] {};
            }

            return _client.ExpandMenu(Name);
        }
    }
}
