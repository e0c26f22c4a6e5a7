/*
 * Wraps Microsoft Graph REST calls for users, groups, group membership and licenses behind
 * IGraphService. Each method builds one HttpRequestMessage with a Bearer header from the
 * constructor's token and sends it through the instance's single HttpClient. Every response passes
 * through CheckForErrors before any body is deserialized with Newtonsoft.Json, so statuses other
 * than 200, 201 and 204 surface as GraphServiceException. List reads go BuildGetObjectsUrl, then
 * GetItems, then GetItemPages, which follows @odata.nextLink until it is absent. The password and
 * principal-name updates build a sparse User and send it through UpdateUser's PATCH.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Net.Http;
using System.Net.Http.Headers;
using System.Text;
using System.Threading.Tasks;
using EnsureThat;
using Evmeto.IntegrationPack.Microsoft.Azure.Ad.Graph.Model;
using Evmeto.IntegrationPack.Microsoft.Azure.Ad.Graph.Request;
using Evmeto.IntegrationPack.Microsoft.Azure.Ad.Graph.Response;
using Newtonsoft.Json;

namespace Evmeto.IntegrationPack.Microsoft.Azure.Ad.Graph
{
    public class GraphService : IGraphService
    {
        /// <summary>
        /// Sent unchanged on every request and never refreshed here, so once the token expires each
        /// call fails in CheckForErrors with a GraphServiceException.
        /// </summary>
        private readonly string _accessToken;
        /// <summary>
        /// The Graph v1.0 base address, or the one the AZURE_AD_GRAPH_URL environment variable names.
        /// </summary>
        private static string GraphUrl => Environment.GetEnvironmentVariable("AZURE_AD_GRAPH_URL") ?? "https://graph.microsoft.com/v1.0";
        /// <summary>
        /// Created once per service instance and shared by every call, including the follow-up page
        /// requests.
        /// </summary>
        private readonly HttpClient _httpClient;

        public GraphService(string accessToken)
        {
            _accessToken = accessToken;
            // Sets the process-wide ServicePointManager protocol to TLS 1.2, so it affects every
            // connection in the application, not only this client's.
            System.Net.ServicePointManager.SecurityProtocol = System.Net.SecurityProtocolType.Tls12;

            _httpClient = new HttpClient();
        }

        public async Task AddGroupMember(string groupId, string directoryObjectId)
        {
            EnsureArg.IsNotNullOrEmpty(groupId, nameof(groupId));
            EnsureArg.IsNotNullOrEmpty(directoryObjectId, nameof(directoryObjectId));

            // The members/$ref segment posts a reference to an existing directory object rather
            // than creating a new object.
            using (var request = new HttpRequestMessage(HttpMethod.Post, GraphUrl + $"/groups/{groupId}/members/$ref"))
            {
                request.Headers.Authorization = new AuthenticationHeaderValue("Bearer", _accessToken);

                var payload = $@"{{ ""@odata.id"" : ""https://graph.microsoft.com/v1.0/directoryObjects/{directoryObjectId}""}}";
                request.Content = new StringContent(payload, Encoding.UTF8, "application/json");

                var response = await _httpClient.SendAsync(request);
                await response.CheckForErrors();
	        }
        }

        public async Task<User> AddUser(User user)
        {
            EnsureArg.IsNotNull(user, nameof(user));

            using (var request = new HttpRequestMessage(HttpMethod.Post, GraphUrl + $"/users"))
            {
                request.Headers.Authorization = new AuthenticationHeaderValue("Bearer", _accessToken);

                // Properties left null or at their type's default value are omitted, so only the
                // fields the caller set are posted.
                var payload = JsonConvert.SerializeObject(user,
                                      new JsonSerializerSettings
                                      {
                                          DefaultValueHandling = DefaultValueHandling.Ignore,
                                          NullValueHandling = NullValueHandling.Ignore,
                                      });

                request.Content = new StringContent(payload, Encoding.UTF8, "application/json");

                var response = await _httpClient.SendAsync(request);
                await response.CheckForErrors();

                // Returns the created user as the service echoes it back, including values the
                // service assigned.
                return JsonConvert.DeserializeObject<User>(await response.Content.ReadAsStringAsync());
            }
        }

        public async Task<User> AddUserLicense(string userId, IEnumerable<AssignedLicense> assignedLicenses)
        {
            EnsureArg.IsNotNullOrEmpty(userId, nameof(userId));
            EnsureArg.IsNotNull(assignedLicenses, nameof(assignedLicenses));

            using (var request = new HttpRequestMessage(HttpMethod.Post, GraphUrl + $"/users/{userId}/assignLicense"))
            {
                request.Headers.Authorization = new AuthenticationHeaderValue("Bearer", _accessToken);

                // Serialized with default settings, so only addLicenses carries data and the unset
                // removeLicenses list is written as null.
                var payload = JsonConvert.SerializeObject(new AssignUserLicenseRequest
                {
                    AssignedLicenses = assignedLicenses
                });

                request.Content = new StringContent(payload, Encoding.UTF8, "application/json");

                var response = await _httpClient.SendAsync(request);
                await response.CheckForErrors();

                return JsonConvert.DeserializeObject<User>(await response.Content.ReadAsStringAsync());
            }
        }

        public async Task DeleteGroupMember(string groupId, string directoryObjectId)
        {
            EnsureArg.IsNotNullOrEmpty(groupId, nameof(groupId));
            EnsureArg.IsNotNullOrEmpty(directoryObjectId, nameof(directoryObjectId));

            // Deleting the $ref targets the membership link only; the member object itself is left
            // in place.
            using (var request = new HttpRequestMessage(HttpMethod.Delete, GraphUrl + $"/groups/{groupId}/members/{directoryObjectId}/$ref"))
            {
                request.Headers.Authorization = new AuthenticationHeaderValue("Bearer", _accessToken);
                var response = await _httpClient.SendAsync(request);
                await response.CheckForErrors();
            }
        }

        public async Task DeleteUser(string userId)
        {
            EnsureArg.IsNotNullOrEmpty(userId, nameof(userId));

            using (var request = new HttpRequestMessage(HttpMethod.Delete, GraphUrl + $"/users/{userId}"))
            {
                request.Headers.Authorization = new AuthenticationHeaderValue("Bearer", _accessToken);
                var response = await _httpClient.SendAsync(request);
                await response.CheckForErrors();
            }
        }

        public async Task<User> DeleteUserLicense(string userId, IEnumerable<Guid> removeLicenses)
        {
            EnsureArg.IsNotNullOrEmpty(userId, nameof(userId));
            EnsureArg.IsNotNull(removeLicenses, nameof(removeLicenses));

            using (var request = new HttpRequestMessage(HttpMethod.Post, GraphUrl + $"/users/{userId}/assignLicense"))
            {
                request.Headers.Authorization = new AuthenticationHeaderValue("Bearer", _accessToken);

                // Same assignLicense endpoint as AddUserLicense; here only removeLicenses carries
                // data and addLicenses is written as null.
                var payload = JsonConvert.SerializeObject(new AssignUserLicenseRequest()
                                                  {
                                                      RemoveLicenses = removeLicenses
                                                  });

                request.Content = new StringContent(payload, Encoding.UTF8, "application/json");

                var response = await _httpClient.SendAsync(request);
                await response.CheckForErrors();

                return JsonConvert.DeserializeObject<User>(await response.Content.ReadAsStringAsync());
            }
        }

        public async Task<IEnumerable<Group>> GetGroups(GetParameters parameters)
        {
            EnsureArg.IsNotNull(parameters, nameof(parameters));

            // Limit both becomes $top in the URL and tells GetItems whether to stop after the
            // first page.
            var requestUrl = BuildGetObjectsUrl("groups", parameters);
            return await GetItems<Group>(requestUrl, parameters.Limit);
        }

        public async Task<Group> GetGroup(string groupId)
        {
            using (var request = new HttpRequestMessage(HttpMethod.Get, GraphUrl + $"/groups/{groupId}"))
            {
                request.Headers.Authorization = new AuthenticationHeaderValue("Bearer", _accessToken);
                var response = await _httpClient.SendAsync(request);
                await response.CheckForErrors();

                return JsonConvert.DeserializeObject<Group>(await response.Content.ReadAsStringAsync());
            }
        }

        public async Task<DirectoryObject> GetGroupMember(string groupId, string memberId)
        {
            // The member is read as the base DirectoryObject, so properties outside that model are
            // dropped.
            using (var request = new HttpRequestMessage(HttpMethod.Get, GraphUrl + $"/groups/{groupId}/members/{memberId}"))
            {
                request.Headers.Authorization = new AuthenticationHeaderValue("Bearer", _accessToken);
                var response = await _httpClient.SendAsync(request);
                await response.CheckForErrors();

                return JsonConvert.DeserializeObject<DirectoryObject>(await response.Content.ReadAsStringAsync());
            }
        }

        public async Task<IEnumerable<DirectoryObject>> GetGroupMembers(string groupId, GetParameters parameters, string memberType = null)
        {
            EnsureArg.IsNotNullOrEmpty(groupId, nameof(groupId));
            EnsureArg.IsNotNull(parameters, nameof(parameters));

            var resourceType = "groups";

            var memberEndpoint = $"{resourceType}/{groupId}/members";
            // Appends a type-cast segment in lower case, so memberType "User" gives
            // groups/{groupId}/members/microsoft.graph.user and returns only members of that type.
            if (!string.IsNullOrEmpty(memberType))
            {
                memberEndpoint += $"/microsoft.graph.{memberType.ToLower()}";
            }

            var requestUrl = BuildGetObjectsUrl(memberEndpoint, parameters);
            return await GetItems<DirectoryObject>(requestUrl, parameters.Limit);
        }

        public async Task<User> GetUser(string userId)
        {
            EnsureArg.IsNotNullOrEmpty(userId, nameof(userId));

            //Microsoft Graph API returns only a default set of properties with Get User by UserPrincipalName or Id,
            //so every property of the model is selected explicitly.

            var selectedFields = string.Join(",", ModelUtils.JsonProperties(typeof(User)));
            // Example: /users/{userId}?$select= followed by every JsonProperty name on User except
            // OdataType, joined with commas.
            var requestUrl = $"{GraphUrl}/users/{userId}?$select={selectedFields}";

            using (var request = new HttpRequestMessage(HttpMethod.Get, requestUrl))
            {
                request.Headers.Authorization = new AuthenticationHeaderValue("Bearer", _accessToken);

                var response = await _httpClient.SendAsync(request);
                await response.CheckForErrors();

                return JsonConvert.DeserializeObject<User>(await response.Content.ReadAsStringAsync());
            }
        }

        public async Task<IEnumerable<User>> GetUsers(GetParameters parameters)
        {
            EnsureArg.IsNotNull(parameters, nameof(parameters));

            var requestUrl = BuildGetObjectsUrl("users", parameters);
            return await GetItems<User>(requestUrl, parameters.Limit);
        }

        public async Task<IEnumerable<LicenseDetails>> GetUserLicenses(string userId)
        {
            EnsureArg.IsNotNullOrEmpty(userId, nameof(userId));

            // Unlike GetItems, this path has no limit and sends no ConsistencyLevel header; it
            // always reads every page.
            var licenseDetails = new List<LicenseDetails>();

            using (var request = new HttpRequestMessage(HttpMethod.Get, GraphUrl + $"/users/{userId}/licenseDetails"))
            {
                request.Headers.Authorization = new AuthenticationHeaderValue("Bearer", _accessToken);

                var response = await _httpClient.SendAsync(request);
                await response.CheckForErrors();

                var getResponse = JsonConvert.DeserializeObject<GetResponse<LicenseDetails>>(await response.Content.ReadAsStringAsync());
                licenseDetails.AddRange(getResponse.Value);

                // GetItemPages returns only the pages after the first one, so the first page's
                // items are added separately just above.
                var nextPages = await GetItemPages(getResponse);
                licenseDetails.AddRange(nextPages);
            }

            return licenseDetails;
        }

        public async Task UpdateUser(string userId, User user)
        {
            EnsureArg.IsNotNullOrEmpty(userId, nameof(userId));
            EnsureArg.IsNotNull(user, nameof(user));

            // PATCH changes only the properties present in the body, which is why the serializer
            // settings below drop unset values.
            using (var request = new HttpRequestMessage(new HttpMethod("PATCH"), GraphUrl + $"/users/{userId}"))
            {
                request.Headers.Authorization = new AuthenticationHeaderValue("Bearer", _accessToken);

                // Null and default-valued properties are skipped; a nullable bool set to false is
                // still sent, because the default of bool? is null, not false.
                var jsonSerializerSettings = new JsonSerializerSettings
                {
                    DefaultValueHandling = DefaultValueHandling.Ignore,
                    NullValueHandling = NullValueHandling.Ignore,
                };

                var payload = JsonConvert.SerializeObject(user, jsonSerializerSettings);

                request.Content = new StringContent(payload, Encoding.UTF8, "application/json");

                var response = await _httpClient.SendAsync(request);
                await response.CheckForErrors();
            }
        }

        public async Task UpdateUserPassword(string userId, string password, bool forceChangeNextSignIn)
        {
            EnsureArg.IsNotNullOrEmpty(userId, nameof(userId));

            // The body carries only passwordProfile, so the PATCH leaves every other user property
            // untouched.
            var user = new User
            {
                PasswordProfile = new PasswordProfile
                {
                    ForceChangePasswordNextSignIn = forceChangeNextSignIn
                }
            };

            // An empty or null password leaves Password null, so only
            // forceChangePasswordNextSignIn is sent and the existing password stays.
            if (!string.IsNullOrEmpty(password))
            {
                user.PasswordProfile.Password = password;
            }

            await UpdateUser(userId, user);
        }

        public async Task UpdateUserPrincipalName(string userId, string userPrincipalName, string password, string onPremisesImmutableId)
        {
            EnsureArg.IsNotNullOrEmpty(userId, nameof(userId));
            EnsureArg.IsNotNullOrEmpty(userPrincipalName, nameof(userPrincipalName));

            var user = new User
            {
                UserPrincipalName = userPrincipalName
            };

            // Password and immutable ID are each sent only when non-empty; otherwise the PATCH
            // carries just userPrincipalName.
            if (!string.IsNullOrEmpty(password))
            {
                user.PasswordProfile = new PasswordProfile() { Password = password };
            }

            if (!string.IsNullOrEmpty(onPremisesImmutableId))
            {
                user.OnPremisesImmutableId = onPremisesImmutableId;
            }

            await UpdateUser(userId, user);
        }

        /// <summary>
        /// Reads the first page of a list URL with the ConsistencyLevel header, then either stops
        /// or pulls every further page, depending on limit.
        /// </summary>
        private async Task<IEnumerable<TM>> GetItems<TM>(string url, int limit)
        {
            var items = new List<TM>();

            using (var request = new HttpRequestMessage(HttpMethod.Get, url))
            {
                request.Headers.Authorization = new AuthenticationHeaderValue("Bearer", _accessToken);

                // ConsistencyLevel header is required for the filter, search, order by operators
                // https://docs.microsoft.com/en-us/graph/aad-advanced-queries
                request.Headers.Add("ConsistencyLevel", "eventual");

                var response = await _httpClient.SendAsync(request);
                await response.CheckForErrors();

                var getResponse = JsonConvert.DeserializeObject<GetResponse<TM>>(await response.Content.ReadAsStringAsync());
                items.AddRange(getResponse.Value);

                // A non-zero limit was already sent as $top, so the first page holds up to that
                // many items and later pages are not fetched. Example: Limit 10 returns at most 10
                // items from one request.
                if (limit != 0)
                    return items;

                var nextPages = await GetItemPages(getResponse);
                items.AddRange(nextPages);
            }

            return items;
        }

        private async Task<IEnumerable<TM>> GetItemPages<TM>(GetResponse<TM> getResponse)
        {
            var items = new List<TM>();

            // Ends once a page comes back without a nextLink; a response whose NextLink is already
            // null yields an empty list without any request.
            while (getResponse.NextLink != null)
            {
                using (var nextRequest = new HttpRequestMessage(HttpMethod.Get, getResponse.NextLink))
                {
                    nextRequest.Headers.Authorization = new AuthenticationHeaderValue("Bearer", _accessToken);

                    var response = await _httpClient.SendAsync(nextRequest);
                    await response.CheckForErrors();

                    // Replacing getResponse with the new page is what advances the loop to that
                    // page's nextLink.
                    getResponse = JsonConvert.DeserializeObject<GetResponse<TM>>(await response.Content.ReadAsStringAsync());
                    items.AddRange(getResponse.Value);
                }
            }

            return items;
        }

        private static string BuildGetObjectsUrl(string resourceType, GetParameters parameters)
        {
            // $count=true is always added; the remaining options are appended in the order select,
            // filter, search, orderby, top, each only when set, and their values are inserted as
            // given.
            var requestUrl = GraphUrl + $"/{resourceType}?$count=true";

            if (parameters.Fields.Any())
            {
                requestUrl += $"&$select={string.Join(",", parameters.Fields)}";
            }

            if (!string.IsNullOrEmpty(parameters.Filters))
            {
                requestUrl += $"&$filter={parameters.Filters}";
            }

            if (!string.IsNullOrEmpty(parameters.SearchString))
            {
                requestUrl += $"&$search={parameters.SearchString}";
            }

            if (!string.IsNullOrEmpty(parameters.OrderBy))
            {
                // Example: OrderBy "displayName" with OrderByDescending gives
                // &$orderby=displayName desc; without it the result is "displayName " with an
                // empty sort word.
                requestUrl += $"&$orderby={parameters.OrderBy} {GetSortOrder(parameters)}";
            }

            // Zero adds no $top, and GetItems then follows every page.
            if (parameters.Limit != 0)
            {
                requestUrl += $"&$top={parameters.Limit}";
            }

            return requestUrl;
        }

        /// <summary>
        /// Returns "desc" only for descending order and an empty string otherwise; "asc" is never
        /// written.
        /// </summary>
        private static string GetSortOrder(GetParameters parameters)
        {
            if (!parameters.OrderByDescending)
            {
                return string.Empty;
            }

            return "desc";
        }
    }
}
