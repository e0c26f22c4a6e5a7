/*
 * Null-object form resource: reads return empty values, writes do nothing, and field lookups fail
 * as for a form with no fields. It can go anywhere an IHelixFormResource is expected; for example
 * AdvancedQueryMapper over it returns the query unchanged, since GetFields yields nothing and no
 * label is replaced.
 */
using System;
using System.Collections.Generic;
using Evmeto.Bmc.Helix.Itsm.Core.Shared;

namespace Evmeto.Bmc.Helix.Itsm.Core.Shared
{
    public sealed class NullFormResource : IHelixFormResource
    {
        public string CreateEntry(IDictionary<string, object> values)
        {
            return String.Empty;
        }

        public byte[] GetAttachment(string entryId, string fieldIdentifier)
        {
            return Array.Empty<byte>();
        }

        public IList<IDictionary<string, object>> GetEntries(
            string query = null,
            string fields = null,
            int? offset = null,
            int? limit = null,
            string sort = null,
            bool isAscending = false)
        {
            return new List<IDictionary<string, object>>();
        }

        public IDictionary<string, object> GetEntry(string entryId, string fields = null)
        {
            // Unlike the other reads, this throws NotSupportedException rather than returning an
            // empty result.
            throw new NotSupportedException();
        }

        public HelixField GetField(string fieldIdentifier)
        {
            // Both GetField overloads throw FieldNotFoundException carrying the requested
            // identifier or id; TryGetField is the non-throwing route.
            throw new FieldNotFoundException(fieldIdentifier);
        }

        public HelixField GetField(int fieldId)
        {
            throw new FieldNotFoundException(fieldId);
        }

        public IEnumerable<HelixField> GetFields()
        {
            return Array.Empty<HelixField>();
        }

        public int Id => 0;

        public string Name => String.Empty;

        /// <summary>
        /// Removal, update and upload are silent no-ops.
        /// </summary>
        public void RemoveEntry(string entryId, RemoveEntryOptions options = RemoveEntryOptions.None)
        {
        }

        public bool TryGetField(string fieldIdentifier, out HelixField result)
        {
            result = null;
            return false;
        }

        public void UpdateEntry(string entryId, IDictionary<string, object> values)
        {
        }

        public void UploadAttachment(string entryId, string fieldIdentifier, AttachmentContent attachment)
        {
        }
    }
}
