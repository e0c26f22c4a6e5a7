/*
 * Calls the AR System REST API under api/arsys/v1.0 for menu metadata, menu expansion, form field
 * metadata and form lookup. Each async operation builds its request through the base class,
 * deserialises the JSON and turns any FlurlHttpException into the exception that
 * HandleHttpException produces. Each sync wrapper runs its async version on the thread pool and
 * blocks for the result.
 */
namespace Evmeto.BMC.Helix.Itsm.Core.v10
{
    using System;
    using Evmeto.BMC.Helix.Itsm.Core.Shared;
    using System.Collections.Generic;
    using System.Linq;
    using System.Threading.Tasks;
    using Flurl.Http;

    public sealed class HelixClient : HelixClientBase
    {
        public HelixClient(HelixClientSettings clientSettings) : base(clientSettings)
        {
            BaseUrl.AppendPathSegment("api/arsys/v1.0");
        }

        public CharMenuMetadata GetCharMenuMetadata(string menuName)
        {
            // Task.Run moves the async call off the caller's synchronization context before
            // blocking, so the wait cannot deadlock on that context; GetResult rethrows the
            // original exception, not an AggregateException.
            return Task.Run(async () => { return await GetCharMenuMetadataAsync(menuName); }).GetAwaiter().GetResult();
        }

        public async Task<CharMenuMetadata> GetCharMenuMetadataAsync(string menuName)
        {
            EnsureThat.Ensure.String.IsNotNullOrEmpty(menuName, nameof(menuName));

            try
            {
                return await CreateRequest("menu", menuName)
                    .GetJsonAsync<CharMenuMetadata>()
                    .ConfigureAwait(false);
            }
            catch (FlurlHttpException e)
            {
                // HandleHttpException is awaited to build the exception, which is then thrown in
                // place of the Flurl one.
                throw await HandleHttpException(e);
            }
        }

        public IList<string> ExpandMenu(string menuName)
        {
            return Task.Run(async () => { return await ExpandMenuAsync(menuName); }).GetAwaiter().GetResult();
        }

        public async Task<IList<string>> ExpandMenuAsync(string menuName)
        {
            try
            {
                // Expansion is a POST to the same menu path, with the menu name in the JSON body,
                // whereas the metadata call is a GET.
                var menuResponse = await CreateRequest("menu", menuName)
                    .WithHeader("Content-Type", "application/json")
                    .PostJsonAsync(new { menuName = menuName })
                    .ReceiveJson<ExpandMenuResponse>()
                    .ConfigureAwait(false);

                // Keeps only items whose type equals "Value", ignoring case, and returns only
                // their values.
                return menuResponse.Items
                    .Where(x => x.MenuItemType.Equals("Value", StringComparison.OrdinalIgnoreCase))
                    .Select(x => x.Value)
                    .ToList();
            }
            catch (FlurlHttpException e)
            {
                throw await HandleHttpException(e);
            }
        }

        public IList<FieldMetadata> GetFieldMetadata(string formName)
        {
            return Task.Run(async () => { return await GetFieldMetadataAsync(formName); }).GetAwaiter().GetResult();
        }

        public async Task<IList<FieldMetadata>> GetFieldMetadataAsync(string formName)
        {
            EnsureThat.Ensure.String.IsNotNullOrEmpty(formName, nameof(formName));

            try
            {
                return await CreateRequest("fields", formName)
                    .GetJsonAsync<List<FieldMetadata>>()
                    .ConfigureAwait(false);
            }
            catch (FlurlHttpException e)
            {
                throw await HandleHttpException(e);
            }
        }

        public FormMetadata GetFormMetadata(string formName)
        {
            var formMetadata = Task.Run(async () => { return await GetFormMetadataAsync(formName); })
                .GetAwaiter()
                .GetResult();
            return formMetadata;
        }

        public IList<FormMetadata> GetFormMetadata()
        {
            var formMetadata = Task.Run(async () => { return await GetFormMetadataAsync(); })
                .GetAwaiter()
                .GetResult();
            return formMetadata;
        }

        public async Task<List<FormMetadata>> GetFormMetadataAsync()
        {
            try
            {
                // Lists schemas from the arschema metadata form through GetAllEntries, asking only
                // for the name and Schema ID fields; the true flag marks the value as already
                // encoded, so %20 is not encoded again.
                var request = CreateRequest("entry/AR System Metadata: arschema")
                    .SetQueryParam("fields", "values(name,Schema%20ID)", true);

                return await GetAllEntries<FormMetadata>(request).ConfigureAwait(false);
            }
            catch (FlurlHttpException e)
            {
                throw await HandleHttpException(e);
            }
        }

        public async Task<FormMetadata> GetFormMetadataAsync(string formName)
        {
            EnsureThat.Ensure.String.IsNotNullOrEmpty(formName, nameof(formName));

            try
            {
                // Doubles any quote in the name so the qualification stays one quoted literal; a"b
                // becomes 'name'="a""b". The false flag lets Flurl encode the q value, and the
                // first matching entry, or null when none match, is returned.
                var response = await CreateRequest("entry/AR System Metadata: arschema")
                    .SetQueryParam("q", "'name'=\"" + formName.Replace("\"", "\"\"") + "\"", false)
                    .SetQueryParam("fields", "values(name,Schema%20ID)", true)
                    .GetJsonAsync<GetEntriesResponse<FormMetadata>>()
                    .ConfigureAwait(false);

                // ReSharper disable once PossibleNullReferenceException
                return response
                    .Entries
                    .Select(x => x.Entry)
                    .FirstOrDefault();
            }
            catch (FlurlHttpException e)
            {
                throw await HandleHttpException(e);
            }
        }
    }
}
