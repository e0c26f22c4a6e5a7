/*
 * Exposes a server's forms as a collection. Form names are fetched once, on first use, and
 * filtered to supported forms. Each GetForm call asks the server for that one form and wraps its
 * id and name in a resource that shares this collection's client.
 */
namespace Evmeto.BMC.Helix.Itsm.Core.v10
{
    using System;
    using Evmeto.BMC.Helix.Itsm.Core.Shared;
    using System.Collections.Generic;
    using System.Linq;

    public sealed class HelixFormCollection10 : HelixFormCollectionBase, IHelixFormCollection
    {
        private readonly Lazy<IList<string>> _forms;
        private readonly HelixClient _client;

        public HelixFormCollection10(HelixClientSettings clientSettings)
        {
            _client = new HelixClient(clientSettings);
            // With PublicationOnly, concurrent first reads may each run the fetch and the first
            // result is kept; exceptions are not cached, so a failed fetch runs again on the next
            // read.
            _forms = new Lazy<IList<string>>(InitFormNames, System.Threading.LazyThreadSafetyMode.PublicationOnly);
        }

        protected override IList<string> GetFormNamesCore()
        {
            return _forms.Value;
        }

        protected override IHelixFormResource GetFormCore(string formName)
        {
            var formMetadata = _client.GetFormMetadata(formName);
            if (formMetadata != null)
            {
                return new HelixFormResource(_client, formMetadata.Id, formMetadata.Name);
            }

            return null;
        }

        private IList<string> InitFormNames()
        {
            var forms = _client.GetFormMetadata()
                .Where(form => form != null && form.IsSupported())
                .Select(metadata => metadata.Name)
                .ToList();

            return forms;
        }

        IList<string> IHelixFormCollection.GetFormNames()
        {
            return GetFormNames();
        }

        IHelixFormResource IHelixFormCollection.GetForm(string formName)
        {
            return GetForm(formName);
        }
    }
}
