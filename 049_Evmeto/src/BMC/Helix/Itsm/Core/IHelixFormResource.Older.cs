/*
 * Contract for one Helix form: its id and name, create, read, update and remove of entries
 * addressed by entry id, field metadata lookup by identifier or numeric id, and attachment
 * download and upload. GetEntries takes optional query, field list, paging and sort arguments, all
 * defaulting to none. A second namespace block adds small resource contracts for character menu
 * values and for enum value maps keyed by field id.
 */
using System.Collections.Generic;
using Evmeto.Bmc.Helix.Itsm.Core.Shared;

namespace Evmeto.Bmc.Helix.Itsm.Core
{
    public interface IHelixFormResource
    {
        int Id { get; }
        string Name { get; }
        string CreateEntry(IDictionary<string, object> values);

        byte[] GetAttachment(
            string entryId,
            string fieldIdentifier);

        IList<IDictionary<string, object>> GetEntries(
            string query = null,
            string fields = null,
            int? offset = null,
            int? limit = null,
            string sort = null,
            bool isAscending = false);

        IDictionary<string, object> GetEntry(string entryId, string fields = null);
        HelixField GetField(string fieldIdentifier);
        HelixField GetField(int fieldId);
        IEnumerable<HelixField> GetFields();

        void RemoveEntry(
            string entryId,
            RemoveEntryOptions options = RemoveEntryOptions.None);

        /// <summary>
        /// Non-throwing counterpart of GetField(string): reports absence by returning false.
        /// </summary>
        bool TryGetField(string fieldIdentifier, out HelixField result);

        void UpdateEntry(
            string entryId,
            IDictionary<string, object> values);

        void UploadAttachment(
            string entryId,
            string fieldIdentifier,
            AttachmentContent attachment);
    }
}

namespace Evmeto.Bmc.Helix.Itsm.Core.Shared
{
    public interface ICharacterMenuResource
    {
        string Name { get; }
        IEnumerable<string> GetValues();
    }

    public interface IEnumValueResource
    {
        IDictionary<int, string> GetValues(int fieldId);
    }
}
