/*
 * Holds one form's id, name and field metadata, and wraps abstract Core operations that subclasses
 * implement for entries and attachments. Field metadata is loaded lazily on first use by
 * InitFields, then indexed by id, name and label. A field given as a string is resolved through
 * TryGetField before an attachment call uses its name. Public entry methods check their arguments
 * first, then turn any failure of the Core call into a HelixClientException naming the form. The
 * exception is GetEntry, which lets EntryNotFoundException through unchanged.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using EnsureThat;

namespace Evmeto.Bmc.Helix.Itsm.Core.Shared
{
    public abstract class HelixFormResourceBase
    {
        private readonly Lazy<IDictionary<int, HelixField>> _fieldsById;
        private readonly Lazy<IDictionary<string, HelixField>> _fieldsByLabel;
        private readonly Lazy<IDictionary<string, HelixField>> _fieldsByName;

        protected HelixFormResourceBase(int id, string name)
        {
            Id = id;
            Name = Ensure.String.IsNotNullOrEmpty(name, nameof(name));

            // In PublicationOnly mode, concurrent first readers may each run InitFields, and the
            // first result is kept. Exceptions are not cached, so a failed metadata load is
            // retried on the next access.
            _fieldsById = new Lazy<IDictionary<int, HelixField>>(InitFields, LazyThreadSafetyMode.PublicationOnly);
            // Both the name and label maps are built from the id map, so they hold the same
            // fields. InitFields has already removed empty and case-insensitive duplicate names
            // and labels, so ToDictionary finds no duplicate keys. Lookups in these maps are
            // case-sensitive.
            _fieldsByName = new Lazy<IDictionary<string, HelixField>>(() => FieldsById.Values.ToDictionary(x => x.Name, x => x), LazyThreadSafetyMode.PublicationOnly);
            _fieldsByLabel = new Lazy<IDictionary<string, HelixField>>(() => FieldsById.Values.ToDictionary(x => x.Label, x => x), LazyThreadSafetyMode.PublicationOnly);
        }

        private IDictionary<int, HelixField> FieldsById => _fieldsById.Value;

        private IDictionary<string, HelixField> FieldsByLabel => _fieldsByLabel.Value;

        private IDictionary<string, HelixField> FieldsByName => _fieldsByName.Value;

        public int Id { get; }

        public string Name { get; }

        public string CreateEntry(IDictionary<string, object> values)
        {
            Ensure.Any.IsNotNull(values, nameof(values));

            try
            {
                return CreateEntryCore(values);
            }
            catch (Exception e)
            {
                throw ClientException($"Failed to create entry for form {Name}.", e);
            }
        }

        public byte[] GetAttachment(string entryId, string fieldIdentifier)
        {
            Ensure.String.IsNotNullOrEmpty(entryId, nameof(entryId));
            Ensure.String.IsNotNullOrEmpty(fieldIdentifier, nameof(fieldIdentifier));

            try
            {
                var field = GetField(fieldIdentifier);
                return GetAttachmentCore(entryId, field.Name);
            }
            catch (Exception e)
            {
                throw ClientException($"Failed to update attachment to field {fieldIdentifier} in form {Name}.", e);
            }
        }

        public IList<IDictionary<string, object>> GetEntries(string query = null, string fields = null, int? offset = null, int? limit = null, string sort = null, bool isAscending = false)
        {
            try
            {
                return GetEntriesCore(query, fields, offset, limit, sort, isAscending);
            }
            catch (Exception e)
            {
                throw ClientException($"Failed to get entries from form {Name}.", e);
            }
        }

        public IDictionary<string, object> GetEntry(string entryId, string fields = null)
        {
            Ensure.String.IsNotNullOrEmpty(entryId, nameof(entryId));

            try
            {
                return GetEntryCore(entryId, fields);
            }
            catch (EntryNotFoundException)
            {
                // Rethrown unchanged so callers can still catch a missing entry by its type.
                throw;
            }
            catch (Exception e)
            {
                throw ClientException($"Failed to get entry {entryId} from form {Name}.", e);
            }
        }

        public HelixField GetField(int fieldId)
        {
            if (!FieldsById.TryGetValue(fieldId, out var result))
                throw new FieldNotFoundException(fieldId);

            return result;
        }

        public HelixField GetField(string fieldIdentifier)
        {
            Ensure.String.IsNotNullOrEmpty(fieldIdentifier, nameof(fieldIdentifier));

            if (!TryGetField(fieldIdentifier, out var result))
                throw new FieldNotFoundException(fieldIdentifier);

            return result;
        }

        public IEnumerable<HelixField> GetFields()
        {
            // Returns the id map's value collection; the map is not changed after it is built.
            return FieldsById.Values;
        }

        public void RemoveEntry(string entryId, RemoveEntryOptions options = RemoveEntryOptions.None)
        {
            try
            {
                RemoveEntryCore(entryId, options);
            }
            catch (Exception e)
            {
                throw ClientException($"Failed to remove entry {entryId} from form {Name}.", e);
            }
        }

        public override string ToString()
        {
            return Name;
        }

        public bool TryGetField(string fieldIdentifier, out HelixField result)
        {
            Ensure.String.IsNotNullOrEmpty(fieldIdentifier, nameof(fieldIdentifier));

            // A numeric identifier is tried as a field id first. If no field has that id, the same
            // string is looked up as a name and then as a label; for example, "Status" is checked
            // against names before labels.
            if (int.TryParse(fieldIdentifier, out var fieldId))
            {
                if (FieldsById.TryGetValue(fieldId, out result))
                    return true;
            }

            return FieldsByName.TryGetValue(fieldIdentifier, out result) ||
                   FieldsByLabel.TryGetValue(fieldIdentifier, out result);
        }

        public void UpdateEntry(string entryId, IDictionary<string, object> values)
        {
            Ensure.String.IsNotNullOrEmpty(entryId, nameof(entryId));
            Ensure.Any.IsNotNull(values, nameof(values));

            try
            {
                UpdateEntryCore(entryId, values);
            }
            catch (Exception e)
            {
                throw ClientException($"Failed to update entry {entryId} in form {Name}.", e);
            }
        }

        public void UploadAttachment(string entryId, string fieldIdentifier, AttachmentContent attachment)
        {
            try
            {
                var field = GetField(fieldIdentifier);
                UploadAttachmentCore(entryId, attachment, field.Name);
            }
            catch (Exception e)
            {
                // A missing field (FieldNotFoundException) is wrapped here too.
                throw ClientException($"Failed to upload content to field {fieldIdentifier} in form {Name}. {e.Message}");
            }
        }

        protected abstract string CreateEntryCore(IDictionary<string, object> values);

        protected static Exception ClientException(string message, Exception cause = null)
        {
            // Only the cause's message is appended to the new message; the cause itself is not
            // kept as an inner exception.
            if (cause != null)
                return new HelixClientException($"{message} {cause.Message}");

            return new HelixClientException(message);
        }

        protected abstract byte[] GetAttachmentCore(string entryId, string fieldName);

        protected abstract IList<IDictionary<string, object>> GetEntriesCore(string query, string fields, int? offset, int? limit, string sort, bool isAscending);

        protected abstract IDictionary<string, object> GetEntryCore(string entryId, string fields);

        protected IDictionary<int, HelixField> InitFields()
        {
            try
            {
                // Fields are first grouped by name, ignoring case, and then by label. Groups with
                // a null or empty key are dropped, and in each remaining group the field with the
                // lowest FieldType is kept. For example, "Status" with type 2 and "status" with
                // type 1 leave only the type-1 field. Label grouping sees only the survivors of
                // the name step.
                return InitFieldsCore()
                    .GroupBy(x => x.Name, StringComparer.OrdinalIgnoreCase)
                    .SelectMany(grouping => string.IsNullOrEmpty(grouping.Key) ? Enumerable.Empty<HelixField>() : new [] { grouping.OrderBy(x => x.FieldType).First() })
                    .GroupBy(x => x.Label, StringComparer.OrdinalIgnoreCase)
                    .SelectMany(grouping => string.IsNullOrEmpty(grouping.Key) ? Enumerable.Empty<HelixField>() : new[] { grouping.OrderBy(x => x.FieldType).First() })
                    .ToDictionary(x => x.Id, x => x);
            }
            catch (HelixClientException exception)
            {
                throw ClientException($"Failed get field metadata for form '{Name}'. {exception.Message}");
            }
        }

        protected abstract IEnumerable<HelixField> InitFieldsCore();

        protected abstract void RemoveEntryCore(string entryId, RemoveEntryOptions options);

        protected abstract void UpdateEntryCore(string entryId, IDictionary<string, object> values);

        protected abstract void UploadAttachmentCore(string entryId, AttachmentContent attachment, string fieldName);
    }
}
