namespace Evmeto.BMC.Helix.Itsm.Activities.Internal
{
    using System;
    using System.Collections.Generic;
    using System.Linq;
    using EnsureThat;
    using Evmeto.BMC.Helix.Itsm.Core;
    using Evmeto.BMC.Helix.Itsm.Core.Shared;
    using Microsoft.SystemCenter.Orchestrator.Integration;

    /// <summary>
    /// Class EntryMapper.
    /// </summary>
    public sealed class EntryMapper
    {
        private readonly IHelixFormResource _formResource;

        /// <summary>
        /// Initializes a new instance of the <see cref="EntryMapper"/> class.
        /// </summary>
        /// <param name="form">The form to operate on.</param>
        public EntryMapper(IHelixFormResource form)
        {
            // The form is checked once here, so every other member can use _formResource without
            // testing it.
            Ensure.Any.IsNotNull(form, nameof(form));

            _formResource = form;
        }

        /// <summary>
        /// Gets or sets a value indicating whether field labels will be used for the input names.
        /// </summary>
        public bool UseFieldLabels { get; set; }

        /// <summary>
        /// Creates a new entry in the ARS Form.
        /// </summary>
        /// <param name="values">The values.</param>
        /// <returns>Form entry ID</returns>
        public string Create(IDictionary<string, IRuntimeValue> values)
        {
            var mapper = CreateInputMapper();
            // The create mapping may differ from the update mapping used in UpdateEntry, for
            // example in how empty values are handled.
            var formEntryValues = mapper.GetValuesForCreate(values);

            var id = _formResource.CreateEntry(formEntryValues);

            // An empty or null id is treated as a create that failed, typically because mandatory
            // fields were missing, so a blank id never reaches the caller.
            if (string.IsNullOrEmpty(id))
            {
                throw new InvalidActivityException("Failed to create new entry. Please ensure that you have provided values for for all mandatory fields.");
            }

            return id;
        }

        /// <summary>
        /// Gets the value of an attachment file.
        /// </summary>
        /// <param name="entryId">The entry identifier.</param>
        /// <param name="fieldIdentifier">The field identifier.</param>
        /// <returns>System.Byte[].</returns>
        public byte[] GetAttachment(string entryId, string fieldIdentifier)
        {
            return _formResource.GetAttachment(entryId, fieldIdentifier);
        }

        /// <summary>
        /// Gets multiple entries from the Helix form.
        /// </summary>
        /// <param name="action">The filter action.</param>
        /// <returns>Helix entries</returns>
        public IList<HelixEntry> GetEntries(Action<GetEntriesRequest> action)
        {
            // The caller fills in the request through the action. It must not be null, or the call
            // throws a NullReferenceException.
            var request = new GetEntriesRequest();
            action(request);

            // The query, fields and sort are resolved against the form, so names and labels become
            // what the form expects before the call.
            var internalQuery = request.ResolveQueryExpression(_formResource);
            var fields = request.ResolveFieldsExpression(_formResource);
            var orderByField = request.ResolveSortOrderField(_formResource);

            // A null Offset or Limit is passed through, leaving paging to the form resource.
            var result = _formResource.GetEntries(internalQuery, fields, request.Offset, request.Limit, orderByField, request.IsAscending);
            var converted = GetOutputObjects(result);

            return converted;
        }

        /// <summary>
        /// Gets a single entry from the Helix form by its entry ID.
        /// </summary>
        /// <param name="entryId">The entry identifier.</param>
        /// <param name="fields">Fields to return.</param>
        /// <returns>A single Helix entry</returns>
        public HelixEntry GetEntry(string entryId, string fields = null)
        {
            // An empty id is rejected here before any request is made. RemoveEntry, UpdateEntry
            // and the attachment methods do no such check.
            Ensure.String.IsNotNullOrEmpty(entryId, nameof(entryId));

            // A null fields value is still passed to the resolver, which decides what null means.
            var resolvedFields = fields.ResolveFieldsExpression(_formResource);
            var result = _formResource.GetEntry(entryId, resolvedFields);
            var converted = GetOutputObject(result);

            return converted;
        }

        /// <summary>
        /// Gets field info for the specified field identifier.
        /// </summary>
        /// <param name="fieldId">The field identifier.</param>
        /// <returns>HelixField.</returns>
        public HelixField GetField(int fieldId)
        {
            return _formResource.GetField(fieldId);
        }

        /// <summary>
        /// Removes the entry with the specified ID.
        /// </summary>
        /// <param name="entryId">The entry identifier.</param>
        /// <param name="options">The options.</param>
        public void RemoveEntry(string entryId, RemoveEntryOptions options = RemoveEntryOptions.None)
        {
            _formResource.RemoveEntry(entryId, options);
        }

        /// <summary>
        /// Gets field info for the specified field name or label.
        /// </summary>
        /// <param name="nameOrLabel">The name or label.</param>
        /// <param name="result">The result.</param>
        /// <returns>HelixField.</returns>
        public bool TryGetFieldInfo(string nameOrLabel, out HelixField result)
        {
            return _formResource.TryGetField(nameOrLabel, out result);
        }

        /// <summary>
        /// Updates the entry with the specified ID.
        /// </summary>
        /// <param name="entryId">The entry identifier.</param>
        /// <param name="values">The values.</param>
        public void UpdateEntry(string entryId, IDictionary<string, IRuntimeValue> values)
        {
            var mapper = CreateInputMapper();
            var formEntryValues = mapper.GetValuesForUpdate(values);

            _formResource.UpdateEntry(entryId, formEntryValues);
        }

        /// <summary>
        /// Uploads the specified Helix form attachment.
        /// </summary>
        /// <param name="entryId">The ID of the form entry.</param>
        /// <param name="fieldIdentifier">The field identifier.</param>
        /// <param name="attachment">The attachment to upload.</param>
        public void UploadAttachment(string entryId, string fieldIdentifier, AttachmentContent attachment)
        {
            _formResource.UploadAttachment(entryId, fieldIdentifier, attachment);
        }

        private OutputMapper CreateOutputMapper()
        {
            // A new mapper per call picks up the current UseFieldLabels value, so output names
            // match the designer that built them.
            var values = new OutputMapper(_formResource)
            {
                UseFieldLabels = UseFieldLabels
            };

            return values;
        }

        private InputMapper CreateInputMapper()
        {
            // The form's fields are fetched on every create or update, so schema changes are seen
            // without caching.
            var values = new InputMapper(_formResource.GetFields())
            {
                UseFieldLabels = UseFieldLabels
            };

            return values;
        }

        private HelixEntry GetOutputObject(IDictionary<string, object> entry)
        {
            var mapper = CreateOutputMapper();
            return mapper.GetEntries(entry);
        }

        private IList<HelixEntry> GetOutputObjects(IEnumerable<IDictionary<string, object>> entries)
        {
            var mapper = CreateOutputMapper();
            return mapper.GetEntries(entries);
        }
    }
}
