/*
 * Form resource with no backing form: queries return empty collections, writes and removals are
 * accepted and discarded, and every field lookup misses. Code holding an IHelixFormResource can
 * use it where no real form exists without null checks; GetEntry is the one member that throws for
 * every call.
 */
using System;
using System.Collections.Generic;
using Evmeto.BMC.Helix.Itsm.Core;

namespace Evmeto.BMC.Helix.Itsm.Core.Shared
{
    public sealed class NullFormResource : IHelixFormResource
    {
        public string CreateEntry(IDictionary<string, object> values)
        {
            // Reports success with an empty entry ID.
            return string.Empty;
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
            // A single entry cannot be produced from nothing, so this throws rather than returning
            // an empty dictionary.
            throw new NotSupportedException();
        }

        public HelixField GetField(string fieldIdentifier)
        {
            // Both GetField overloads throw FieldNotFoundException for every input, while
            // TryGetField returns false with a null result.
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

        public IEnumerable<HelixField> GetFieldsByLabel()
        {
            return Array.Empty<HelixField>();
        }

        public IEnumerable<HelixField> GetFieldsByName()
        {
            return Array.Empty<HelixField>();
        }

        /// <summary>
        /// Id is 0 and Name is empty, so the form is recognisable by these values.
        /// </summary>
        public int Id => 0;

        public string Name => string.Empty;

        /// <summary>
        /// Removal, update and upload do nothing and raise no error for any input.
        /// </summary>
        public void RemoveEntry(string entryId, RemoveEntryOptions options = RemoveEntryOptions.None)
        {
        }

        public bool TryGetField(string fieldIdentifier, out HelixField result)
        {
            result = null;
            return false;
        }

        public bool TryGetField(int fieldId, out HelixField result)
        {
            result = null;
            return false;
        }

        public void UpdateEntry(string entryId, IDictionary<string, object> values)
        {
        }

        public void UploadAttachment(
            string entryId,
            string fieldIdentifier,
            AttachmentContent attachment)
        {
        }
    }
}
