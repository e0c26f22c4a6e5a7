/*
 * Exposes the forms of one server through the v1 legacy client. The name list is built once from
 * all form metadata, keeping only supported forms, and each form requested by name is wrapped in a
 * HelixFormResource that shares this collection's client. The explicit interface members forward
 * to the base class's public methods.
 */
using System.Collections.Generic;
using System.Linq;
using EnsureThat;
using Evmeto.BMC.Helix.Itsm.Core.Shared;

// ReSharper disable once CheckNamespace
namespace Evmeto.BMC.Helix.Itsm.Core.v1
{
    public sealed class HelixFormCollection1 : HelixFormCollectionBase, IHelixFormCollection
    {
        /// <summary>
        /// Cached list of supported form names, computed on first use.
        /// </summary>
        private readonly System.Lazy<IList<string>> _forms;
        /// <summary>
        /// Created from the settings in the constructor and handed to every form resource, so all
        /// forms share one client.
        /// </summary>
        private readonly LegacyHelixClient _client;

        public HelixFormCollection1(HelixClientSettings clientSettings)
        {
            _client = new LegacyHelixClient(clientSettings);
            // PublicationOnly lets concurrent first readers each run InitFormNames and keeps the
            // first result, and an exception is not cached, so a failed load is retried on the
            // next access.
            _forms = new System.Lazy<IList<string>>(InitFormNames, System.Threading.LazyThreadSafetyMode.PublicationOnly);
        }

        protected override IList<string> GetFormNamesCore()
        {
            return _forms.Value;
        }

        protected override IHelixFormResource GetFormCore(string formName)
        {
            var metadata = _client.GetFormMetadata(formName);

            // An unknown form name yields null rather than an exception.
            return metadata != null
                    ? new HelixFormResource(_client, metadata)
                    : null;
        }

        private IList<string> InitFormNames()
        {
            var forms = _client.GetFormMetadata();
            // Forms failing FormMetadataExtensions.IsSupported, by schema type or name prefix, are
            // left out of the list.
            return forms
                    .Where(form => form.IsSupported())
                    .Select(form => form.Name)
                    .ToList();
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
