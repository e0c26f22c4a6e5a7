using EnsureThat;
using Evmeto.BMC.Helix.Itsm.Activities.Internal;
using System;
using System.Collections.Generic;
using System.Linq;
using Evmeto.BMC.Helix.Itsm.Core;
using Evmeto.BMC.Helix.Itsm.Core.Shared;
using Microsoft.SystemCenter.Orchestrator.Integration;

namespace Evmeto.BMC.Helix.Itsm.Activities
{
	/// <summary>
	/// Provides a wrapper around the runtime context for a SCORCH request, and exposes additional helpers specific to ITSM Suite.
	/// </summary>
	public sealed class HelixExecuteContext
	{
		private readonly EntryMapper _mapper;
		private readonly IActivityRequest _request;
		private readonly IActivityResponse _response;

		/// <summary>
		/// Instantiates a new instance of the <see cref="HelixExecuteContext"/> class.
		/// </summary>
		/// <param name="request">The current <see cref="IActivityRequest"/> instance.</param>
		/// <param name="response">The current <see cref="IActivityResponse"/> instance.</param>
		/// <param name="formResource">A resource that contains information about the integration form being used.</param>
		public HelixExecuteContext(IActivityRequest request, IActivityResponse response, IHelixFormResource formResource)
		{
			_request = Ensure.Any.IsNotNull(request, nameof(request));
			_response = Ensure.Any.IsNotNull(response, nameof(response));

			// This must read the same "Use Field Labels" input the designer registered; a missing
			// value gives the default for bool, which is false, so field names are used.
			var useFieldLabels = request.Inputs.GetValueOrDefault<bool>("Use Field Labels");

			// The mapper translates input names to form fields using this flag, so it has to agree
			// with how the inputs were named at design time.
			_mapper = new EntryMapper(Ensure.Any.IsNotNull(formResource, nameof(formResource))) { UseFieldLabels = useFieldLabels };
		}

		/// <summary>
		/// Gets a collection of filters defined in the activity.
		/// </summary>
		public IFilterCollection Filters
		{
			get { return _request.Filters; }
		}

		/// <summary>
		/// Creates a new entry using the specified input parameters.
		/// </summary>
		/// <returns>A string containing the ID of the item that was created.</returns>
		public string CreateEntryUsingInputParameters()
		{
			// Every activity input is passed to the mapper, including non-field inputs such as
			// "Use Field Labels"; the mapper decides what to keep.
			return _mapper.Create(_request.Inputs.SafeToDictionary());
		}

		/// <summary>
		/// Gets an array of bytes containing any attachment for the specified field and entry.
		/// </summary>
		/// <param name="entryId">The ID of the entry to retrieve the attachment from.</param>
		/// <param name="fieldIdentifier">The attachment field's identifier.</param>
		/// <returns>An array of bytes containing the attachment's data.</returns>
		public byte[] GetAttachment(string entryId, string fieldIdentifier)
		{
			return _mapper.GetAttachment(entryId, fieldIdentifier);
		}

		/// <summary>
		/// Gets an <see cref="IList{T}"/> of <see cref="HelixEntry"/> containing the entries found in the parent form.
		/// </summary>
		/// <param name="action">An action used to configure the <see cref="GetEntriesRequest"/>.</param>
		/// <returns>An <see cref="IList{T}"/> of <see cref="HelixEntry"/> containing the entries found in the parent form.</returns>
		public IList<HelixEntry> GetEntries(Action<GetEntriesRequest> action)
		{
			return _mapper.GetEntries(action);
		}

		/// <summary>
		/// Gets a <see cref="HelixEntry"/> containing the requested entry using the specified <paramref name="entryId"/>.
		/// </summary>
		/// <param name="entryId">The entry ID to retrieve.</param>
		/// <param name="fields">A comma-delimited string containing a list of fields to retrieve.</param>
		/// <returns>A <see cref="HelixEntry"/> containing the requested entry.</returns>
		public HelixEntry GetEntry(string entryId, string fields = null)
		{
			return _mapper.GetEntry(entryId, fields);
		}

		/// <summary>
		/// Gets the value of the specified input parameter as the specified type. If the input parameter doesn't exist, the specified <paramref name="defaultValue"/> is returned.
		/// </summary>
		/// <param name="name">The name of the input parameter to retrieve.</param>
		/// <param name="defaultValue">The value to return if the input parameter doesn't exist.</param>
		/// <typeparam name="T">The type to return.</typeparam>
		/// <returns>The value of the specified input parameter as the specified type. If the input parameter doesn't exist, the specified <paramref name="defaultValue"/> is returned.</returns>
		public T GetPropertyOrDefault<T>(string name, T defaultValue)
		{
			return _request.Inputs.GetValueOrDefault(name, defaultValue);
		}

		/// <summary>
		/// Gets the value of the specified input parameter as the specified type.
		/// </summary>
		/// <param name="name">The name of the input parameter to retrieve.</param>
		/// <typeparam name="T">The type to return.</typeparam>
		/// <returns>The value of the specified input parameter as the specified type.</returns>
		public T GetPropertyOrDefault<T>(string name)
		{
			return _request.Inputs.GetValueOrDefault<T>(name);
		}

		/// <summary>
		/// Gets the value of the specified input parameter as the specified type. If the input parameter doesn't exist, an exception is thrown.
		/// </summary>
		/// <param name="name">The name of the input parameter to retrieve.</param>
		/// <typeparam name="T">The type to return.</typeparam>
		/// <returns>The value of the specified input parameter as the specified type. If the input parameter doesn't exist, an exception is thrown.</returns>
		public T GetRequiredProperty<T>(string name)
		{
			return _request.Inputs.GetValueOrThrow<T>(name);
		}

		/// <summary>
		/// Publishes each item in the <paramref name="items"/> collection to the SCORCH request response items collection.
		/// </summary>
		/// <param name="items">The collection containing the items to be published.</param>
		/// <returns>The number of published entries.</returns>
		public int PublishEntries(IEnumerable<HelixEntry> items)
		{
			// Publishes while enumerating, so a lazy sequence is consumed exactly once; an empty
			// sequence publishes nothing and returns 0.
			return items.Aggregate(0, (count, entry) =>
				                       {
					                       PublishEntry(entry);
					                       return count + 1;
				                       });
		}

		/// <summary>
		/// Publishes the <paramref name="item"/> to the SCORCH request response items collection.
		/// </summary>
		/// <param name="item">The item to be published.</param>
		public void PublishEntry(HelixEntry item)
		{
			// A fresh dictionary per entry; assigning by indexer means a repeated property name
			// keeps only its last value rather than throwing.
			var data = new Dictionary<string, object>();

			foreach (var propertyName in item.PropertyNames)
			{
				data[propertyName] = item[propertyName];
			}

			_response.Publish(data);
		}

		/// <summary>
		/// Deletes the item with the specified <paramref name="entryId"/>.
		/// </summary>
		/// <param name="entryId">The ID of the entry to remove.</param>
		public void RemoveEntry(string entryId)
		{
			_mapper.RemoveEntry(entryId, RemoveEntryOptions.None);
		}

		/// <summary>
		/// Updates the entry with the specified <paramref name="entryId"/> using the parameters provided.
		/// </summary>
		/// <param name="entryId">The ID of the entry to update.</param>
		public void UpdateEntryUsingInputParameters(string entryId)
		{
			_mapper.UpdateEntry(entryId, _request.Inputs.SafeToDictionary());
		}

		/// <summary>
		/// Uploads the specified attachment to the entry with the supplied identifier.
		/// </summary>
		/// <param name="entryId">The ID of the entry to add the attachment to.</param>
		/// <param name="fieldIdentifier">The attachment field's identifier.</param>
		/// <param name="attachment">An <see cref="AttachmentContent"/> representing the attachment to be uploaded.</param>
		public void UploadAttachment(string entryId, string fieldIdentifier, AttachmentContent attachment)
		{
			_mapper.UploadAttachment(entryId, fieldIdentifier, attachment);
		}
	}
}
