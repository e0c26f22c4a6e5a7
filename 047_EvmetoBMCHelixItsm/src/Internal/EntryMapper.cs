/*
 * Wraps one Helix form resource to create, read, update and remove entries and to move
 * attachments, translating PowerShell-style inputs into resource calls. Dictionaries and
 * hashtables pass through a fresh InputMapper before create or update, and read results pass
 * through an OutputMapper into PSObjects. Overloads that take an entry object first pull its ID
 * from the property named after field 1, then delegate to the string-ID overload. Field
 * identifiers are resolved through the form resource to field names before attachment calls.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Management.Automation;
using EnsureThat;
using Evmeto.BMC.Helix.Itsm.Core;
using Evmeto.BMC.Helix.Itsm.Core.Shared;
using Evmeto.BMC.Helix.Itsm.Discovery.Internal;
using Evmeto.IntegrationModule.Common.Extensions;

namespace Evmeto.BMC.Helix.Itsm.Internal
{
    public sealed class EntryMapper
    {
        /// <summary>
        /// The single form every operation targets; set once in the constructor and handed to each
        /// mapper built per call.
        /// </summary>
        private readonly IHelixFormResource _formResource;

        public EntryMapper(IHelixFormResource formResource)
        {
            _formResource = Ensure.Any.IsNotNull(formResource, nameof(formResource));
        }

        public string Create(IDictionary<string, object> values)
        {
            Ensure.Any.IsNotNull(values, nameof(values));

            // Values are prepared through the create path, and the form resource returns the new
            // entry's ID.
            var requestValues = new InputMapper(_formResource).GetValuesForCreate(values);
            return _formResource.CreateEntry(requestValues);
        }

        /// <summary>
        /// Hashtable input is converted to a string-keyed dictionary and sent through the
        /// dictionary overload, so the same checks apply.
        /// </summary>
        public string Create(Hashtable values) => Create(values.ToDictionary<string, object>());

        public byte[] GetAttachment(string entryId, string fieldIdentifier)
        {
            // The identifier is resolved to a field first because the resource call takes the
            // field's Name.
            var field = GetField(fieldIdentifier);

            return _formResource.GetAttachment(entryId, field.Name);
        }

        public byte[] GetAttachment(PSObject entry, string fieldIdentifier)
        {
            Ensure.Any.IsNotNull(entry, nameof(entry));

            var entryId = GetEntryId(entry);
            return GetAttachment(entryId, fieldIdentifier);
        }

        public IList<PSObject> GetEntries(System.Action<GetEntriesRequest> action)
        {
            Ensure.Any.IsNotNull(action, nameof(action));

            // The request starts with the form name and its defaults, and the caller's action then
            // sets query, paging, sort and fields.
            var request = new GetEntriesRequest(_formResource.Name);
            action(request);

            // Query, field list and sort field are resolved against the form only after the action
            // has run, so the caller's settings are used.
            var entryObjects = _formResource.GetEntries(
                request.ResolveQuery(_formResource),
                request.ResolveFieldList(_formResource),
                request.Offset,
                request.Limit,
                request.ResolveSortOrderField(_formResource),
                request.IsAscending);

            return GetOutputObjects(entryObjects, request.OutputOptions);
        }

        public PSObject GetEntry(string entryId, string[] fields = null, OutputOptions outputOptions = OutputOptions.FieldLabel)
        {
            Ensure.String.IsNotNullOrEmpty(entryId, nameof(entryId));

            // A null fields array passes null on instead of a resolved list.
            var entryValues = _formResource.GetEntry(entryId,
                fields?.ResolveFieldList(_formResource));

            return GetOutputObject(entryValues, outputOptions);
        }

        public void RemoveEntry(string entryId, RemoveEntryOptions options = RemoveEntryOptions.None)
        {
            Ensure.String.IsNotNullOrEmpty(entryId, nameof(entryId));

            _formResource.RemoveEntry(entryId, options);
        }

        /// <summary>
        /// options is passed on to the form resource when the entry is removed.
        /// </summary>
        public string RemoveEntry(PSObject entry, RemoveEntryOptions options = RemoveEntryOptions.None)
        {
            Ensure.Any.IsNotNull(entry, nameof(entry));

            var entryId = GetEntryId(entry);
            RemoveEntry(entryId, options);

            return entryId;
        }

        /// <summary>
        /// Updates an entry from a dictionary containing the field names and values
        /// </summary>
        public void UpdateEntry(string entryId, IDictionary<string, object> values)
        {
            Ensure.String.IsNotNullOrEmpty(entryId, nameof(entryId));
            Ensure.Any.IsNotNull(values, nameof(values));

            // Values go through the update path of InputMapper, not the create path.
            var requestValues = new InputMapper(_formResource).GetValuesForUpdate(values);

            _formResource.UpdateEntry(entryId, requestValues);
        }

        /// <summary>
        /// Updates an entry from a hashtable containing the field names and values
        /// </summary>
        public void UpdateEntry(string entryId, Hashtable values) => UpdateEntry(entryId, values.ToDictionary<string, object>());

        /// <summary>
        /// Updates the provided entry from a hashtable containing the field names and values
        /// </summary>
        public string UpdateEntry(PSObject entry, Hashtable values) => UpdateEntry(entry, values.ToDictionary<string, object>());

        /// <summary>
        /// Updates the provided entry from a dictionary containing the field names and values
        /// </summary>
        public string UpdateEntry(PSObject entry, IDictionary<string, object> values)
        {
            Ensure.Any.IsNotNull(entry, nameof(entry));
            Ensure.Any.IsNotNull(values, nameof(values));

            var entryId = GetEntryId(entry);
            UpdateEntry(entryId, values);

            return entryId;
        }

        public void UploadAttachment(string entryId, string fieldIdentifier, AttachmentContent attachment)
        {
            Ensure.String.IsNotNullOrEmpty(entryId, nameof(entryId));
            Ensure.String.IsNotNullOrEmpty(fieldIdentifier, nameof(fieldIdentifier));
            Ensure.Any.IsNotNull(attachment, nameof(attachment));

            var field = GetField(fieldIdentifier);
            _formResource.UploadAttachment(entryId, field.Name, attachment);
        }

        /// <summary>
        /// Accepts any object; GetEntryId handles PSObject, Hashtable and string-keyed dictionaries
        /// and throws for other types.
        /// </summary>
        public string UploadAttachment(object entry, string fieldIdentifier, AttachmentContent attachment)
        {
            Ensure.Any.IsNotNull(entry, nameof(entry));

            var entryId = GetEntryId(entry);
            UploadAttachment(entryId, fieldIdentifier, attachment);

            return entryId;
        }

        public string GetEntryId(object inputObject)
        {
            Ensure.Any.IsNotNull(inputObject, nameof(inputObject));

            // Field 1 supplies the property name to read from the input object.
            var requestIdField = GetField(1);

            // Only an unsupported object type fails here; a PSObject or Hashtable lacking the
            // property yields a null ID instead of throwing.
            if (!TryGetProperty<string>(inputObject, requestIdField.Name, out var entryId))
            {
                throw RequestIdNotFound();
            }

            return entryId;
        }

        public HelixField GetField(string fieldIdentifier)
        {
            return _formResource.GetField(fieldIdentifier);
        }

        public bool TryGetField(string fieldIdentifier, out HelixField result)
        {
            return _formResource.TryGetField(fieldIdentifier, out result);
        }

        public HelixField GetField(int fieldId)
        {
            return _formResource.GetField(fieldId);
        }

        /// <summary>
        /// GetEntry defaults to FieldLabel output, while GetEntriesRequest defaults to FieldName.
        /// </summary>
        private PSObject GetOutputObject(IDictionary<string, object> values, OutputOptions outputOptions)
        {
            var mapper = new OutputMapper(_formResource);
            return mapper.Map(values, outputOptions);
        }

        private IList<PSObject> GetOutputObjects(IEnumerable<IDictionary<string, object>> entries, OutputOptions outputOptions)
        {
            var mapper = new OutputMapper(_formResource);
            return mapper.Map(entries, outputOptions);
        }

        /// <summary>
        /// Raised by GetEntryId when the input object's type offers no property lookup.
        /// </summary>
        private static Exception RequestIdNotFound() => new ArgumentException("The input object does not have a RequestId property");

        /// <summary>
        /// Casts the raw value to T; a non-null value of another type throws InvalidCastException.
        /// </summary>
        private static bool TryGetProperty<T>(object inputObject, string propertyName, out T result)
        {
            if (TryGetProperty(inputObject, propertyName, out var rawResult))
            {
                result = (T)rawResult;
                return true;
            }

            result = default;
            return false;
        }

        /// <summary>
        /// Returns true for all three supported container types even when the property is absent;
        /// for PSObject and Hashtable that leaves result null. Only other types return false.
        /// </summary>
        private static bool TryGetProperty(object inputObject, string propertyName, out object result)
        {
            switch (inputObject)
            {
                case PSObject ps:
                    result = ps.Properties[propertyName]?.Value;
                    return true;

                case Hashtable ht:
                    result = ht.GetValueOrDefault(propertyName);
                    return true;

                case IDictionary<string, object> dict:
                    result = dict.GetValueOrDefault(propertyName);
                    return true;

                default:
                    result = null;
                    return false;
            }
        }
    }
}
