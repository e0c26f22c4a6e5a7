/*
 * Reads AR System form, field, view and menu metadata through the REST API by querying entries of
 * the AR System Metadata forms. Each async method builds a request with the base class's
 * CreateRequest and narrows it with a q filter, a fields list or both. It then either passes the
 * request to GetAllEntries or reads one response with GetJsonAsync and unwraps each item's Entry.
 * Each synchronous method runs its async twin on the thread pool and blocks for the result. A
 * FlurlHttpException from any call is handed to HandleHttpException, and the exception it yields
 * is thrown in its place.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using EnsureThat;
using Flurl;
using Flurl.Http;
using Evmeto.BMC.Helix.Itsm.Core.Shared;

namespace Evmeto.BMC.Helix.Itsm.Core.v1
{
    public class LegacyHelixClient : HelixClientBase
    {
        public LegacyHelixClient(HelixClientSettings clientSettings) : base(clientSettings)
        {
            // Adds the REST root to the shared BaseUrl so request paths sit under api/arsys/v1.
            // Passing false leaves the slashes in the segment unencoded.
            BaseUrl.AppendPathSegment("api/arsys/v1", false);
        }

        public IList<CharFieldMetadata> GetCharFieldMetadata(int schemaId)
        {
            // Task.Run keeps the async call's continuations off the caller's synchronization
            // context, so blocking here does not deadlock. GetAwaiter().GetResult() rethrows the
            // original exception rather than an AggregateException.
            return Task.Run(async () => await GetCharFieldMetadataAsync(schemaId).ConfigureAwait(false)).GetAwaiter().GetResult();
        }

        public async Task<IList<CharFieldMetadata>> GetCharFieldMetadataAsync(int schemaId)
        {
            try
            {
                // Filters on the form's numeric ID; for example, schemaId 42 sends
                // q='schemaId'=42. The fields value is marked as already encoded, so its
                // parentheses and commas are sent untouched.
                var request = CreateRequest("entry", "AR System Metadata: field_char")
                    .SetQueryParam("q", $"'schemaId'={schemaId}")
                    .SetQueryParam("fields", "values(fieldId,charMenu,menuStyle,maxLength)", true);

                return await GetAllEntries<CharFieldMetadata>(request).ConfigureAwait(false);
            }
            catch (FlurlHttpException e)
            {
                // Only Flurl HTTP failures are translated here; other exceptions reach the caller
                // unchanged.
                throw await HandleHttpException(e);
            }
        }

        public CharMenuMetadata GetCharMenuMetadata(string menuName)
        {
            return Task.Run(async () => await GetCharMenuMetadataAsync(menuName)).GetAwaiter().GetResult();
        }

        public async Task<CharMenuMetadata> GetCharMenuMetadataAsync(string menuName)
        {
            // A null or empty name is rejected before any request is sent.
            Ensure.String.IsNotNullOrEmpty(menuName, nameof(menuName));

            try
            {
                // Each double quote inside the name is written twice so it cannot close the quoted
                // literal early; a name like My "Menu" becomes the filter 'name'="My ""Menu""".
                var escapedName = menuName.Replace("\"", "\"\"");

                var result = await CreateRequest("entry", "AR System Metadata: char_menu")
                    .SetQueryParam("q", $"'name'=\"{escapedName}\"")
                    .SetQueryParam("fields", "values(name,Char%20Menu%20ID,menuType)", true)
                    .GetJsonAsync<GetEntriesResponse<CharMenuMetadata>>().ConfigureAwait(false);

                // Only the first match is used. With no match, the method throws below instead of
                // returning null as GetFormMetadataAsync does.
                var charMenu = result.Entries.Select(x => x.Entry).FirstOrDefault();

                if (charMenu == null)
                {
                    // This exception is not a FlurlHttpException, so the catch below lets it reach
                    // the caller as it is.
                    throw new HelixClientException($"The menu '{menuName}' was not found.");
                }

                return charMenu;
            }
            catch (FlurlHttpException e)
            {
                throw await HandleHttpException(e);
            }
        }

        public IList<CharMenuValue> GetCharMenuValues(int menuId)
        {
            return Task.Run(async () => await GetCharMenuValuesAsync(menuId)).GetAwaiter().GetResult();
        }

        public async Task<IList<CharMenuValue>> GetCharMenuValuesAsync(int menuId)
        {
            try
            {
                // Uses a single GetJsonAsync call instead of GetAllEntries, so the result holds
                // only the entries returned in that one response.
                var result = await CreateRequest("entry", "AR System Metadata: char_menu_list")
                    .SetQueryParam("q", $"'charMenuId'={menuId}")
                    .SetQueryParam("fields", "values(charMenuId,value,label)", true)
                    .GetJsonAsync<GetEntriesResponse<CharMenuValue>>().ConfigureAwait(false);

                return result.Entries.Select(x => x.Entry).ToList();
            }
            catch (FlurlHttpException e)
            {
                throw await HandleHttpException(e);
            }
        }

        public IList<EnumValue> GetEnumValues(int schemaId)
        {
            return Task.Run(async () => await GetEnumValuesAsync(schemaId)).GetAwaiter().GetResult();
        }

        public async Task<IList<EnumValue>> GetEnumValuesAsync(int schemaId)
        {
            try
            {
                // Fetches enum values for every field of the form in one query, so values for
                // different fields arrive together and are told apart by fieldId.
                var result = await CreateRequest("entry", "AR System Metadata: field_enum_values")
                    .SetQueryParam("q", $"'schemaId'={schemaId}")
                    .SetQueryParam("fields", "values(fieldId,enumId,value)", true)
                    .GetJsonAsync<GetEntriesResponse<EnumValue>>().ConfigureAwait(false);

                return result.Entries.Select(x => x.Entry).ToList();
            }
            catch (FlurlHttpException e)
            {
                throw await HandleHttpException(e);
            }
        }

        public IList<FieldDisplayProperties> GetFieldDisplayProperties(int schemaId)
        {
            return Task.Run(async () => await GetFieldDisplayPropertiesAsync(schemaId)).GetAwaiter().GetResult();
        }

        public async Task<IList<FieldDisplayProperties>> GetFieldDisplayPropertiesAsync(int schemaId)
        {
            try
            {
                // Each label comes with fieldId and vuiId, and vuiId can be matched against
                // ViewMetadata.ViewId.
                var request = CreateRequest("entry", "AR System Metadata: field_dispprop")
                    .SetQueryParam("q", $"'schemaId'={schemaId}")
                    .SetQueryParam("fields", "values(fieldId,label,vuiId)", true);

                return await GetAllEntries<FieldDisplayProperties>(request).ConfigureAwait(false);
            }
            catch (FlurlHttpException e)
            {
                throw await HandleHttpException(e);
            }
        }

        public IList<FieldMetadata> GetFieldMetadata(int formId)
        {
            return Task.Run(async () => await GetFieldMetadataAsync(formId)).GetAwaiter().GetResult();
        }

        public async Task<IList<FieldMetadata>> GetFieldMetadataAsync(int formId)
        {
            try
            {
                // The whole path is passed as one segment here and no fields list is set, so every
                // column the server returns for each field entry is deserialized into
                // FieldMetadata.
                var request = CreateRequest("entry/AR System Metadata: field")
                    .SetQueryParam("q", $"'schemaId'={formId}");

                return await GetAllEntries<FieldMetadata>(request).ConfigureAwait(false);
            }
            catch (FlurlHttpException e)
            {
                throw await HandleHttpException(e);
            }
        }

        public FormMetadata GetFormMetadata(string schemaName)
        {
            return Task.Run(async () => await GetFormMetadataAsync(schemaName)).GetAwaiter().GetResult();
        }

        public IList<FormMetadata> GetFormMetadata()
        {
            return Task.Run(async () => await GetFormMetadataAsync()).GetAwaiter().GetResult();
        }

        public async Task<List<FormMetadata>> GetFormMetadataAsync()
        {
            try
            {
                // With no q filter, every arschema entry is requested. %20 stands for the space in
                // Schema ID because the fields value is sent without further encoding.
                var request = CreateRequest("entry/AR System Metadata: arschema")
                    .SetQueryParam("fields", "values(name,Schema%20ID,schemaType,defaultVui)", true);

                return await GetAllEntries<FormMetadata>(request).ConfigureAwait(false);
            }
            catch (FlurlHttpException e)
            {
                throw await HandleHttpException(e);
            }
        }

        public async Task<FormMetadata> GetFormMetadataAsync(string schemaName)
        {
            Ensure.String.IsNotNullOrEmpty(schemaName, nameof(schemaName));

            try
            {
                var escapedName = schemaName.Replace("\"", "\"\"");

                var result = await CreateRequest("entry/AR System Metadata: arschema")
                    .SetQueryParam("q", $"'name'=\"{escapedName}\"")
                    .SetQueryParam("fields", "values(name,Schema%20ID,schemaType,defaultVui)", true)
                    .GetJsonAsync<GetEntriesResponse<FormMetadata>>().ConfigureAwait(false);

                // Returns null when no form has that name.
                return result.Entries.Select(x => x.Entry).FirstOrDefault();
            }
            catch (FlurlHttpException e)
            {
                throw await HandleHttpException(e);
            }
        }

        public ViewMetadata GetViewMetadata(int schemaId, string viewName)
        {
            return Task.Run(async () => await GetViewMetadataAsync(schemaId, viewName)).GetAwaiter().GetResult();
        }

        public async Task<ViewMetadata> GetViewMetadataAsync(int schemaId, string viewName = null)
        {
            try
            {
                // A null or empty viewName filters by form alone, and the first view in the
                // response is returned. For example, schemaId 7 with Default gives 'schemaId'=7
                // AND 'vuiName'="Default", with quotes in the name doubled as for menus.
                var query = string.IsNullOrEmpty(viewName) 
                    ? $"'schemaId'={schemaId}"
                    : $"'schemaId'={schemaId} AND 'vuiName'=\"{viewName.Replace("\"", "\"\"")}\"";

                var result = await CreateRequest("entry/AR System Metadata: vui")
                    .SetQueryParam("q", query)
                    .SetQueryParam("fields", "values(vuiId,vuiName,schemaId)", true)
                    .GetJsonAsync<GetEntriesResponse<ViewMetadata>>().ConfigureAwait(false);

                return result.Entries.Select(x => x.Entry).FirstOrDefault();
            }
            catch (FlurlHttpException e)
            {
                throw await HandleHttpException(e);
            }
        }

        public IList<ViewMetadata> GetViewMetadata(int schemaId)
        {
            // Overload resolution picks the single-parameter GetViewMetadataAsync over the one
            // with an optional viewName, so this returns every view rather than one.
            return Task.Run(async () => await GetViewMetadataAsync(schemaId)).GetAwaiter().GetResult();
        }

        public async Task<IList<ViewMetadata>> GetViewMetadataAsync(int schemaId)
        {
            try
            {
                var result = await CreateRequest("entry/AR System Metadata: vui")
                    .SetQueryParam("q", $"'schemaId'={schemaId}")
                    .SetQueryParam("fields", "values(vuiId,vuiName,schemaId)", true)
                    .GetJsonAsync<GetEntriesResponse<ViewMetadata>>().ConfigureAwait(false);

                return result.Entries.Select(x => x.Entry).ToList();
            }
            catch (FlurlHttpException e)
            {
                throw await HandleHttpException(e);
            }
        }
    }
}
