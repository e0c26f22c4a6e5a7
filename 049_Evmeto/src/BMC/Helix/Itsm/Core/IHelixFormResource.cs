/*
 * Contract for one form: creating, reading, updating and removing entries, moving attachments, and
 * looking up field metadata. HelixFormResourceBase implements it over abstract Core methods, and
 * NullFormResource answers with empty results and misses.
 */
using System.Collections.Generic;
using Evmeto.BMC.Helix.Itsm.Core.Shared;

namespace Evmeto.BMC.Helix.Itsm.Core
{
    public interface IHelixFormResource
    {
        int Id { get; }

        string Name { get; }

        string CreateEntry(IDictionary<string, object> values);

        byte[] GetAttachment(string entryId, string fieldIdentifier);

        /// <summary>
        /// Every filter and paging argument is optional.
        /// </summary>
        IList<IDictionary<string, object>> GetEntries(
            string query = null,
            string fields = null,
            int? offset = null,
            int? limit = null,
            string sort = null,
            bool isAscending = false);

        IDictionary<string, object> GetEntry(string entryId, string fields = null);

        /// <summary>
        /// In HelixFormResourceBase a string identifier may be a numeric ID, a field name or a
        /// field label.
        /// </summary>
        HelixField GetField(string fieldIdentifier);

        HelixField GetField(int fieldId);

        IEnumerable<HelixField> GetFields();

        IEnumerable<HelixField> GetFieldsByName();

        IEnumerable<HelixField> GetFieldsByLabel();

        /// <summary>
        /// The options are flags, so Force and NoCascade can be combined.
        /// </summary>
        void RemoveEntry(string entryId, RemoveEntryOptions options = RemoveEntryOptions.None);

        bool TryGetField(int fieldId, out HelixField result);

        bool TryGetField(string fieldIdentifier, out HelixField result);

        void UpdateEntry(string entryId, IDictionary<string, object> values);

        void UploadAttachment(
            string entryId,
            string fieldIdentifier,
            AttachmentContent attachment);
    }
}
