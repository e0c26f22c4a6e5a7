/*
 * Template for a form resource: each public method checks its arguments, calls an abstract Core
 * method supplied by a subclass, and turns failures into HelixClientException carrying the form
 * name. Field metadata is loaded once, lazily, through InitFieldsCore and kept in three lookups:
 * by ID, and by case-insensitive name and label. Methods taking a field identifier resolve it with
 * TryGetField, which tries ID, then name, then label, and pass the field's name to the Core
 * method.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using Evmeto.BMC.Helix.Itsm.Core;
using EnsureThat;

namespace Evmeto.BMC.Helix.Itsm.Core.Shared
{
    public abstract class HelixFormResourceBase
    {
        /// <summary>
        /// Source of the other two lookups; built on first use by any of them.
        /// </summary>
        private readonly Lazy<IDictionary<int, HelixField>> _fieldsById;
        private readonly Lazy<IDictionary<string, HelixField>> _fieldsByLabel;
        private readonly Lazy<IDictionary<string, HelixField>> _fieldsByName;

        protected HelixFormResourceBase(int id, string name)
        {
            Id = id;
            Name = Ensure.String.IsNotNullOrEmpty(name, nameof(name));

            // PublicationOnly lets concurrent first callers each run InitFields and keeps the
            // first result published; an exception is not cached, so a failed metadata load is
            // retried on the next access.
            _fieldsById = new Lazy<IDictionary<int, HelixField>>(InitFields, LazyThreadSafetyMode.PublicationOnly);
            // When several fields share a name, ignoring case, the one that sorts first by
            // FieldType wins; ties keep the order in which the ID lookup yields them.
            _fieldsByName = new Lazy<IDictionary<string, HelixField>>(() => _fieldsById.Value.Values
                .GroupBy(f => f.Name, StringComparer.OrdinalIgnoreCase)
                .ToDictionary(g => g.Key, g => g.OrderBy(f => f.FieldType).First()), LazyThreadSafetyMode.PublicationOnly);
            // Same rule keyed by label, so a label shared by several fields resolves to only one
            // of them.
            _fieldsByLabel = new Lazy<IDictionary<string, HelixField>>(
                () => _fieldsById.Value.Values
                    .GroupBy(f => f.Label, StringComparer.OrdinalIgnoreCase)
                    .ToDictionary(g => g.Key, g => g.OrderBy(f => f.FieldType).First()), LazyThreadSafetyMode.PublicationOnly);
        }

        private IDictionary<int, HelixField> FieldsById => _fieldsById.Value;

        private IDictionary<string, HelixField> FieldsByLabel => _fieldsByLabel.Value;

        private IDictionary<string, HelixField> FieldsByName => _fieldsByName.Value;

        public int Id { get; }

        public string Name { get; }

        public string CreateEntry(IDictionary<string, object> values)
        {
            // The argument check sits outside the try, so its exception reaches the caller
            // unwrapped.
            Ensure.Any.IsNotNull(values, nameof(values));

            try
            {
                return CreateEntryCore(values);
            }
            catch (Exception e)
            {
                // Only the cause's message is kept in the new exception; ClientException attaches
                // no inner exception.
                throw ClientException($"Failed to create entry for form {Name}.", e);
            }
        }

        public byte[] GetAttachment(string entryId, string fieldIdentifier)
        {
            Ensure.String.IsNotNullOrEmpty(entryId, nameof(entryId));
            Ensure.String.IsNotNullOrEmpty(fieldIdentifier, nameof(fieldIdentifier));

            try
            {
                // Runs inside the try, so an unknown identifier also surfaces as
                // HelixClientException rather than FieldNotFoundException.
                var field = GetField(fieldIdentifier);
                // The Core method always receives the field name, whichever form of identifier the
                // caller gave.
                return GetAttachmentCore(entryId, field.Name);
            }
            catch (Exception e)
            {
                throw ClientException($"Failed to update attachment to field {fieldIdentifier} in form {Name}.", e);
            }
        }

        public IList<IDictionary<string, object>> GetEntries(
            string query = null,
            string fields = null,
            int? offset = null,
            int? limit = null,
            string sort = null,
            bool isAscending = false)
        {
            // No arguments are checked here; all pass through to GetEntriesCore as given.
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
                throw;
            }
            catch (Exception e)
            {
                throw ClientException($"Failed to get entry {entryId} from form {Name}.", e);
            }
        }

        /// <summary>
        /// Returns the <see cref="HelixField"/> with the matching ID.
        /// </summary>
        /// <exception cref="FieldNotFoundException">Field cannot be found</exception>
        public HelixField GetField(int fieldId)
        {
            // Looks only at IDs, never at names or labels.
            if (!FieldsById.TryGetValue(fieldId, out var field))
            {
                throw new FieldNotFoundException(fieldId);
            }

            return field;
        }

        /// <summary>
        /// Returns the <see cref="HelixField"/> with the matching name or ID.
        /// </summary>
        /// <exception cref="FieldNotFoundException">Field cannot be found</exception>
        public HelixField GetField(string fieldIdentifier)
        {
            Ensure.String.IsNotNullOrEmpty(fieldIdentifier, nameof(fieldIdentifier));

            // A numeric string is tried as an ID first, so "8" finds field 8 before any field
            // named 8.
            if (!TryGetField(fieldIdentifier, out var field))
            {
                throw new FieldNotFoundException(fieldIdentifier);
            }

            return field;
        }

        public IEnumerable<HelixField> GetFields()
        {
            // Comes straight from the ID lookup, so fields sharing a name or label all appear
            // here.
            return FieldsById.Values;
        }

        public IEnumerable<HelixField> GetFieldsByName()
        {
            // One field per distinct name, sorted by the default string comparer.
            return FieldsByName.Values.OrderBy(x => x.Name);
        }

        public IEnumerable<HelixField> GetFieldsByLabel()
        {
            return FieldsByLabel.Values.OrderBy(x => x.Label);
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

        /// <summary>
        /// Returns the <see cref="HelixField"/> with the matching name or ID.
        /// </summary>
        public bool TryGetField(string fieldIdentifier, out HelixField result)
        {
            Ensure.String.IsNotNullOrEmpty(fieldIdentifier, nameof(fieldIdentifier));

            // A number with no matching ID falls through to the name and label lookups.
            if (int.TryParse(fieldIdentifier, out var fieldId))
            {
                if (FieldsById.TryGetValue(fieldId, out result))
                {
                    return true;
                }
            }

            // Name wins when a string matches one field's name and another field's label.
            if (FieldsByName.TryGetValue(fieldIdentifier, out result))
            {
                return true;
            }

            if (FieldsByLabel.TryGetValue(fieldIdentifier, out result))
            {
                return true;
            }

            return false;
        }

        /// <summary>
        /// Returns the <see cref="HelixField"/> with the matching ID.
        /// </summary>
        public bool TryGetField(int fieldId, out HelixField result)
        {
            return FieldsById.TryGetValue(fieldId, out result);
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
            // No argument checks here; null or unknown arguments surface as HelixClientException
            // from inside the try.
            try
            {
                var field = GetField(fieldIdentifier);
                UploadAttachmentCore(entryId, attachment, field.Name);
            }
            catch (Exception e)
            {
                // The cause's message is appended directly, matching the text ClientException
                // builds when given a cause.
                throw ClientException($"Failed to upload content to field {fieldIdentifier} in form {Name}." +
                                      $" {e.Message}");
            }
        }

        /// <summary>
        /// Builds the exception without throwing it, so callers write throw ClientException(...).
        /// With a cause its message follows after a space: "Failed to get entries from form X.
        /// timeout".
        /// </summary>
        protected static Exception ClientException(string message, Exception cause = null)
        {
            if (cause != null)
            {
                return new HelixClientException($"{message} {cause.Message}");
            }
            else
            {
                return new HelixClientException(message);
            }
        }

        protected abstract string CreateEntryCore(IDictionary<string, object> values);

        protected abstract byte[] GetAttachmentCore(string entryId, string fieldName);

        protected abstract IList<IDictionary<string, object>> GetEntriesCore(
            string query,
            string fields,
            int? offset,
            int? limit,
            string sort,
            bool isAscending);

        protected abstract IDictionary<string, object> GetEntryCore(string entryId, string fields);

        /// <summary>
        /// Runs from the lazy ID lookup; only HelixClientException from InitFieldsCore is rewrapped
        /// with the form name, and other exceptions pass through unchanged.
        /// </summary>
        protected IDictionary<int, HelixField> InitFields()
        {
            try
            {
                var fields = InitFieldsCore();
                return fields.SafeToDictionary(x => x.Id, x => x, x => x.First());
            }
            catch (HelixClientException e)
            {
                // The original exception is dropped; only its message survives.
                throw ClientException($"Failed get field metadata for form '{Name}'. {e.Message}");
            }
        }

        protected abstract IEnumerable<HelixField> InitFieldsCore();

        protected abstract void RemoveEntryCore(string entryId, RemoveEntryOptions options);
        protected abstract void UpdateEntryCore(string entryId, IDictionary<string, object> values);

        protected abstract void UploadAttachmentCore(
            string entryId,
            AttachmentContent attachment,
            string fieldName);
    }
}
