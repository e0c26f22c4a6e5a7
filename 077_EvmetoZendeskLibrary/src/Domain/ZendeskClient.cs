/*
 * Wraps the Zendesk REST API v2 for one subdomain, using the RestSharp client built by Initialize
 * with basic authentication and an optional web proxy. Each public call builds a RestRequest,
 * sends it through the shared _restClient and hands the response to CheckResponse before returning
 * the typed Data. CheckResponse throws ZendeskException on a 401, a 429, a transport failure or a
 * body that carries an error. List and search methods follow NextPage links until none is
 * returned, gathering every page into one list. Bulk deletes start a server job and block the
 * calling thread, polling job_statuses until the job leaves the working or queued state.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Net;
using System.Threading;
using Evmeto.Zendesk.Library.Exception;
using Evmeto.Zendesk.Library.Model;
using Evmeto.Zendesk.Library.Request;
using Evmeto.Zendesk.Library.Response;
using Newtonsoft.Json;
using RestSharp;
using RestSharp.Authenticators;
using RestSharp.Serializers.NewtonsoftJson;

namespace Evmeto.Zendesk.Library.Domain
{
    public class ZendeskClient : IZendeskClient
    {
        /// <summary>
        /// Type values that IsCustomTicketField counts as custom; matching is exact string
        /// equality, so a field with a null or unlisted Type is left out. Readonly fixes only the
        /// reference: the List itself can still be changed, and a change alters what
        /// GetTicketCustomFields returns for every instance.
        /// </summary>
        public static readonly IList<string> CustomFieldTypes = new List<string>
                                                                {
                                                                    "text",
                                                                    "textarea",
                                                                    "checkbox",
                                                                    "date",
                                                                    "integer",
                                                                    "decimal",
                                                                    "regexp",
                                                                    "partialcreditcard",
                                                                    "multiselect",
                                                                    "tagger"
                                                                };

        /// <summary>
        /// Shared by every request method; stays null until Initialize succeeds, and each later
        /// Initialize replaces it with a new client.
        /// </summary>
        private RestClient _restClient;
        /// <summary>
        /// Changing Connection has no effect on requests until Initialize is called again to
        /// rebuild _restClient from it.
        /// </summary>
        public ConnectionProperties Connection { get; set; }

        /// <summary>
        /// Initialize runs here, so construction throws ZendeskException when the subdomain,
        /// username or token is empty, and a null connection fails on its first property read.
        /// </summary>
        public ZendeskClient(ConnectionProperties connection)
        {
            Connection = connection;
            Initialize();
        }

        public void Initialize()
        {
            if (string.IsNullOrEmpty(Connection.SubDomain))
            {
                throw new ZendeskException("Invalid connection properties. Please specify a Sub Domain.");
            }

            // CreateAuthenticator runs before the new client is assigned, so missing credentials
            // throw and leave any previous _restClient in place.
            _restClient = new RestClient($"https://{Connection.SubDomain}.zendesk.com/api/v2")
            {
                Authenticator = CreateAuthenticator()
            };
            // Makes RestSharp use Newtonsoft.Json for request bodies and typed response data, the
            // same library Deserialize uses when CheckResponse reads error bodies.
            _restClient.UseNewtonsoftJson();

            ConfigureWebProxy();
        }

        /// <summary>
        /// Both Username and Token must be non-empty. Basic auth then sends the username with a
        /// "/token" suffix as the user name and the API token as the password.
        /// </summary>
        private IAuthenticator CreateAuthenticator()
        {
            if (!string.IsNullOrEmpty(Connection.Username) && !string.IsNullOrEmpty(Connection.Token))
            {
                return new HttpBasicAuthenticator(UserNameWithToken, Connection.Token);
            }

            throw new ZendeskException("Invalid connection properties. Please specify Username and API Token.");

        }

        /// <summary>
        /// Appends "/token" only when it is missing, so "someone" becomes "someone/token" while
        /// "someone/token" is left as it is.
        /// </summary>
        private string UserNameWithToken => !Connection.Username.EndsWith("/token") ? $"{Connection.Username}/token" : Connection.Username;

        /// <summary>
        /// Does nothing without ProxyServerUrl. Otherwise the proxy uses the explicit proxy
        /// credentials, even if they are empty, and is bypassed for local addresses.
        /// </summary>
        private void ConfigureWebProxy()
        {
            if (string.IsNullOrEmpty(Connection.ProxyServerUrl))
            {
                return;
            }
            
            var proxy = new WebProxy(Connection.ProxyServerUrl)
            {
                BypassProxyOnLocal = true,
                UseDefaultCredentials = false,
                Credentials = new NetworkCredential(Connection.ProxyUserName, Connection.ProxyPassword, Connection.ProxyDomain)
            };

            _restClient.Proxy = proxy;

        }

        /// <summary>
        /// Posts to tickets.json with the dictionary nested under Ticket in PostTicketRequest, so
        /// callers can send any ticket fields; returns the ticket object from the response.
        /// </summary>
        public Model.Ticket NewTicket(IDictionary<string, object> ticket)
        {
            var request = new RestRequest("tickets.json");
            request.AddHeader("Content-Type", "application/json");

            var ticketRequest = new PostTicketRequest {Ticket = ticket};

            request.AddJsonBody(ticketRequest);

            var response = _restClient.Post<PostTicketResponse>(request);
            CheckResponse(response);

            return response.Data.Ticket;
        }

        /// <summary>
        /// Sends a PUT to tickets/{id}.json with the same Ticket wrapping as NewTicket and returns
        /// the updated ticket from the response.
        /// </summary>
        public Model.Ticket UpdateTicket(long id, IDictionary<string, object> ticket)
        {
            var request = new RestRequest($"tickets/{id}.json");
            request.AddHeader("Content-Type", "application/json");

            var ticketRequest = new PutTicketRequest() { Ticket = ticket };

            request.AddJsonBody(ticketRequest);

            var response = _restClient.Put<PutTicketResponse>(request);
            CheckResponse(response);

            return response.Data.Ticket;
        }

        /// <summary>
        /// Fetches one organization by id; an error status or error body surfaces as
        /// ZendeskException from CheckResponse.
        /// </summary>
        public Model.Organization GetOrganization(long id)
        {
            var request = new RestRequest($"organizations/{id}.json");

            var response = _restClient.Get<GetOrganizationResponse>(request);
            CheckResponse(response);

            return response.Data.Organization;
        }

        /// <summary>
        /// Same paging pattern as the other list methods: one first request, then one request per
        /// NextPage value until it is null.
        /// </summary>
        public IList<Model.Organization> GetOrganizations()
        {
            var orgs = new List<Model.Organization>();

            var request = new RestRequest("organizations.json");

            var response = _restClient.Get<GetOrganizationsResponse>(request);
            CheckResponse(response);

            orgs.AddRange(response.Data.Organizations);

            // A null NextPage marks the last page. With three pages, three requests are sent and
            // orgs holds every organization in page order.
            while (response.Data.NextPage != null)
            {
                // Later pages are requested exactly as NextPage gives them, with nothing added.
                // Execute sends the request with its own Method, so GET is set explicitly.
                request = new RestRequest(response.Data.NextPage, Method.GET);

                response = _restClient.Execute<GetOrganizationsResponse>(request);
                CheckResponse(response);

                orgs.AddRange(response.Data.Organizations);
            }

            return orgs;
        }

        /// <summary>
        /// Fetches one group by id from groups/{id}.json.
        /// </summary>
        public Model.Group GetGroup(long id)
        {
            var request = new RestRequest($"groups/{id}.json");

            var response = _restClient.Get<GetGroupResponse>(request);
            CheckResponse(response);

            return response.Data.Group;
        }

        /// <summary>
        /// Collects every group across all pages, following NextPage the same way as
        /// GetOrganizations.
        /// </summary>
        public IList<Model.Group> GetGroups()
        {
            var groups = new List<Model.Group>();

            var request = new RestRequest("groups.json");

            var response = _restClient.Get<GetGroupsResponse>(request);
            CheckResponse(response);

            groups.AddRange(response.Data.Groups);

            while (response.Data.NextPage != null)
            {
                request = new RestRequest(response.Data.NextPage, Method.GET);

                response = _restClient.Execute<GetGroupsResponse>(request);
                CheckResponse(response);

                groups.AddRange(response.Data.Groups);
            }

            return groups;
        }

        /// <summary>
        /// include=comment_count asks for the comment count in the ticket. For a GET, RestSharp
        /// puts this parameter in the query string.
        /// </summary>
        public Model.Ticket GetTicket(long id)
        {
            var request = new RestRequest($"tickets/{id}.json");
            request.AddParameter("include", "comment_count");

            var response = _restClient.Get<GetTicketResponse>(request);
            CheckResponse(response);

            return response.Data.Ticket;
        }

        /// <summary>
        /// The include parameter is added only to the first request; later pages use NextPage
        /// unchanged.
        /// </summary>
        public IList<Model.Ticket> GetTickets()
        {
            var tickets = new List<Model.Ticket>();

            var request = new RestRequest("tickets.json");
            request.AddParameter("include", "comment_count");

            var response = _restClient.Get<GetTicketsResponse>(request);
            CheckResponse(response);

            tickets.AddRange(response.Data.Tickets);

            while (response.Data.NextPage != null)
            {
                request = new RestRequest(response.Data.NextPage, Method.GET);

                response = _restClient.Execute<GetTicketsResponse>(request);
                CheckResponse(response);

                tickets.AddRange(response.Data.Tickets);
            }

            return tickets;
        }

        /// <summary>
        /// Lists soft-deleted tickets from deleted_tickets.json, paging the same way, with no
        /// include parameter.
        /// </summary>
        public IList<Model.Ticket> GetDeletedTickets()
        {
            var tickets = new List<Model.Ticket>();

            var request = new RestRequest("deleted_tickets.json");

            var response = _restClient.Get<GetDeletedTicketsResponse>(request);
            CheckResponse(response);

            tickets.AddRange(response.Data.Tickets);

            while (response.Data.NextPage != null)
            {
                request = new RestRequest(response.Data.NextPage, Method.GET);

                response = _restClient.Execute<GetDeletedTicketsResponse>(request);
                CheckResponse(response);

                tickets.AddRange(response.Data.Tickets);
            }

            return tickets;
        }

        /// <summary>
        /// Fetches one user by id from users/{id}.json.
        /// </summary>
        public Model.User GetUser(long id)
        {
            var request = new RestRequest($"users/{id}.json");

            var response = _restClient.Get<GetUserResponse>(request);

            CheckResponse(response);

            return response.Data.User;
        }

        /// <summary>
        /// Collects every user across all pages by following NextPage.
        /// </summary>
        public IList<Model.User> GetUsers()
        {
            var users = new List<Model.User>();

            var request = new RestRequest("users.json");

            var response = _restClient.Get<GetUsersResponse>(request);
            CheckResponse(response);

            users.AddRange(response.Data.Users);

            while (response.Data.NextPage != null)
            {
                request = new RestRequest(response.Data.NextPage, Method.GET);

                response = _restClient.Execute<GetUsersResponse>(request);
                CheckResponse(response);

                users.AddRange(response.Data.Users);
            }

            return users;
        }

        /// <summary>
        /// sort_order is passed through as given and is attached only to the first page request;
        /// later pages come from NextPage.
        /// </summary>
        public IList<Model.Comment> GetComments(long ticketId, string sortOrder)
        {
            var comments = new List<Model.Comment>();

            var request = new RestRequest($"tickets/{ticketId}/comments.json");
            request.AddParameter("sort_order", sortOrder);

            var response = _restClient.Get<GetCommentsResponse>(request);
            CheckResponse(response);

            comments.AddRange(response.Data.Comments);

            while (response.Data.NextPage != null)
            {
                request = new RestRequest(response.Data.NextPage, Method.GET);

                response = _restClient.Execute<GetCommentsResponse>(request);
                CheckResponse(response);

                comments.AddRange(response.Data.Comments);
            }

            return comments;
        }

        /// <summary>
        /// The soft delete must pass CheckResponse before the permanent destroy runs, because
        /// DestroyTicket targets the deleted_tickets endpoint.
        /// </summary>
        public void DeleteTicket(long id, bool permanently)
        {
            var request = new RestRequest($"tickets/{id}.json");
            var response = _restClient.Delete<DeleteTicketResponse>(request);

            CheckResponse(response);

            if (permanently)
            {
                DestroyTicket(id);
            }
        }

        /// <summary>
        /// Permanently removes a ticket that has already been soft-deleted. It reuses
        /// DeleteTicketResponse only so that CheckResponse can inspect the reply.
        /// </summary>
        public void DestroyTicket(long id)
        {
            var request = new RestRequest($"deleted_tickets/{id}.json");
            var response = _restClient.Delete<DeleteTicketResponse>(request);
            CheckResponse(response);
        }

        /// <summary>
        /// Ids go comma-joined into the query string, so [1, 2, 3] becomes
        /// tickets/destroy_many?ids=1,2,3. The server answers with a job, which this method waits
        /// on. It returns only the ids the job reports as successful, and skips the permanent step
        /// when that list is empty.
        /// </summary>
        public IEnumerable<long> DeleteTickets(IList<long> idList, bool permanently)
        {
            var ids = string.Join(",", idList);

            var request = new RestRequest("tickets/destroy_many?ids=" + ids);

            var response = _restClient.Delete<DeleteTicketsResponse>(request);
            CheckResponse(response);

            // The requested count, not the confirmed count, picks the polling interval.
            var deletedIds = WaitForDeleteTickets(response.Data.JobStatus, idList.Count);

            if (permanently && deletedIds.Any())
            {
                DestroyTickets(deletedIds, idList.Count);
            }

            return deletedIds;
        }

        /// <summary>
        /// Throws at once if the job has no id. Each loop sleeps before asking, so even an instant
        /// job costs one interval: 9 tickets poll every 1 s, 10 or more every 5 s. Polling
        /// continues while the status is exactly "working" or "queued". Any other status, including
        /// null, ends the loop, and only "completed" returns results; anything else throws with the
        /// job's status and message.
        /// </summary>
        private IList<long> WaitForDeleteTickets(JobStatus status, int ticketCount)
        {
            if (string.IsNullOrEmpty(status?.Id))
            {
                throw new ZendeskException("Status ID must be specified.");
            }

            DeleteTicketsJobStatus jobStatus;
            var pollingSleepSeconds = ticketCount < 10 ? 1 : 5;

            do
            {
                Thread.Sleep(pollingSleepSeconds * 1000);
                jobStatus = GetJobStatus<DeleteTicketsJobStatus>(status.Id);
            } while ("working".Equals(jobStatus?.Status, StringComparison.Ordinal) ||
                     "queued".Equals(jobStatus?.Status, StringComparison.Ordinal));

            if ("completed".Equals(jobStatus?.Status, StringComparison.Ordinal))
            {
                // A result counts only when Success is true (null is not) and Id has a value. A
                // null job or null Results yields an empty list.
                return jobStatus?.Results?.Where(r => r.Success == true && r.Id.HasValue).Select(r => r.Id.Value)
                       .ToList() ?? new List<long>();
            }
            else
            {
                throw new ZendeskException($"Delete tickets job did not complete. Job status: {jobStatus?.Status}. Message: {jobStatus?.Message}");
            }
        }

        /// <summary>
        /// Same comma-joined id format against deleted_tickets/destroy_many. ticketCount only sets
        /// the polling interval in WaitForDestroyTickets.
        /// </summary>
        private void DestroyTickets(IEnumerable<long> idList, int ticketCount)
        {
            var ids = string.Join(",", idList);

            var request = new RestRequest("deleted_tickets/destroy_many?ids=" + ids);

            var response = _restClient.Delete<DestroyTicketsResponse>(request);
            
            CheckResponse(response);

            WaitForDestroyTickets(response.Data.JobStatus, ticketCount);
        }

        /// <summary>
        /// Polls like WaitForDeleteTickets but reads a plain JobStatus, since no per-ticket results
        /// are used. It returns nothing on "completed" and throws on any other final status.
        /// </summary>
        private void WaitForDestroyTickets(JobStatus status, int ticketCount)
        {
            if (string.IsNullOrEmpty(status?.Id))
            {
                throw new ZendeskException("Status ID must be specified.");
            }

            JobStatus jobStatus;
            var pollingSleepSeconds = ticketCount < 10 ? 1 : 5;

            do
            {
                Thread.Sleep(pollingSleepSeconds * 1000);
                jobStatus = GetJobStatus<JobStatus>(status.Id);
            } while ("working".Equals(jobStatus?.Status, StringComparison.Ordinal) ||
                     "queued".Equals(jobStatus?.Status, StringComparison.Ordinal));

            if (!"completed".Equals(jobStatus?.Status, StringComparison.Ordinal))
            {
                throw new ZendeskException($"Delete tickets job did not complete. Job status: {jobStatus?.Status}. Message: {jobStatus?.Message}");
            }
        }

        /// <summary>
        /// The generic wrapper lets the caller choose the status shape: DeleteTicketsJobStatus with
        /// per-ticket results, or plain JobStatus.
        /// </summary>
        private T GetJobStatus<T>(string id)
        {
            var request = new RestRequest("job_statuses/" + id);
            var response = _restClient.Get<GetJobStatusResponse<T>>(request);
            
            CheckResponse(response);

            return response.Data.JobStatus;
        }

        /// <summary>
        /// Collects every ticket field across all pages; GetTicketCustomFields filters this full
        /// list.
        /// </summary>
        public IList<TicketField> GetTicketFields()
        {
            var ticketFields = new List<TicketField>();

            var request = new RestRequest("ticket_fields.json");

            var response = _restClient.Get<GetTicketFieldsResponse>(request);
            CheckResponse(response);

            ticketFields.AddRange(response.Data.TicketFields);

            while (response.Data.NextPage != null)
            {
                request = new RestRequest(response.Data.NextPage, Method.GET);

                response = _restClient.Execute<GetTicketFieldsResponse>(request);
                CheckResponse(response);

                ticketFields.AddRange(response.Data.TicketFields);
            }

            return ticketFields;
        }

        /// <summary>
        /// Fetches all pages first and then keeps only the fields whose Type appears in
        /// CustomFieldTypes.
        /// </summary>
        public IList<TicketField> GetTicketCustomFields()
        {
            return GetTicketFields().Where(IsCustomTicketField).ToList();
        }

        /// <summary>
        /// Collects every locale across all pages by following NextPage.
        /// </summary>
        public IList<Locale> GetLocales()
        {
            var locales = new List<Locale>();

            var request = new RestRequest("locales.json");

            var response = _restClient.Get<GetLocalesResponse>(request);
            CheckResponse(response);

            locales.AddRange(response.Data.Locales);

            while (response.Data.NextPage != null)
            {
                request = new RestRequest(response.Data.NextPage, Method.GET);

                response = _restClient.Execute<GetLocalesResponse>(request);
                CheckResponse(response);

                locales.AddRange(response.Data.Locales);
            }

            return locales;
        }

        /// <summary>
        /// Prefixes "type:ticket " so search returns only tickets; query "status:open" is sent as
        /// "type:ticket status:open". sort_by and sort_order go only on the first page. The other
        /// Search methods differ only in this prefix and their response type.
        /// </summary>
        public IList<Model.Ticket> SearchTickets(string query, string sortBy, string sortOrder)
        {
            var tickets = new List<Model.Ticket>();

            var request = new RestRequest("search.json");
            request.AddParameter("query", "type:ticket " + query);
            request.AddParameter("sort_by", sortBy);
            request.AddParameter("sort_order", sortOrder);

            var response = _restClient.Get<SearchTicketsResponse>(request);
            CheckResponse(response);

            tickets.AddRange(response.Data.Tickets);

            while (response.Data.NextPage != null)
            {
                request = new RestRequest(response.Data.NextPage, Method.GET);

                response = _restClient.Execute<SearchTicketsResponse>(request);
                CheckResponse(response);

                tickets.AddRange(response.Data.Tickets);
            }

            return tickets;
        }

        /// <summary>
        /// Same as SearchTickets with a "type:user " prefix, collecting Users from every page.
        /// </summary>
        public IList<Model.User> SearchUsers(string query, string sortBy, string sortOrder)
        {
            var users = new List<Model.User>();

            var request = new RestRequest("search.json");
            request.AddParameter("query", "type:user " + query);
            request.AddParameter("sort_by", sortBy);
            request.AddParameter("sort_order", sortOrder);

            var response = _restClient.Get<SearchUsersResponse>(request);
            CheckResponse(response);

            users.AddRange(response.Data.Users);

            while (response.Data.NextPage != null)
            {
                request = new RestRequest(response.Data.NextPage, Method.GET);

                response = _restClient.Execute<SearchUsersResponse>(request);
                CheckResponse(response);

                users.AddRange(response.Data.Users);
            }

            return users;
        }

        /// <summary>
        /// Same as SearchTickets with a "type:group " prefix, collecting Groups from every page.
        /// </summary>
        public IList<Model.Group> SearchGroups(string query, string sortBy, string sortOrder)
        {
            var groups = new List<Model.Group>();

            var request = new RestRequest("search.json");
            request.AddParameter("query", "type:group " + query);
            request.AddParameter("sort_by", sortBy);
            request.AddParameter("sort_order", sortOrder);

            var response = _restClient.Get<SearchGroupsResponse>(request);
            CheckResponse(response);

            groups.AddRange(response.Data.Groups);

            while (response.Data.NextPage != null)
            {
                request = new RestRequest(response.Data.NextPage, Method.GET);

                response = _restClient.Execute<SearchGroupsResponse>(request);
                CheckResponse(response);

                groups.AddRange(response.Data.Groups);
            }

            return groups;
        }

        /// <summary>
        /// Same as SearchTickets with a "type:organization " prefix, collecting Organizations from
        /// every page.
        /// </summary>
        public IList<Model.Organization> SearchOrganizations(string query, string sortBy, string sortOrder)
        {
            var orgs = new List<Model.Organization>();

            var request = new RestRequest("search.json");
            request.AddParameter("query", "type:organization " + query);
            request.AddParameter("sort_by", sortBy);
            request.AddParameter("sort_order", sortOrder);

            var response = _restClient.Get<SearchOrganizationsResponse>(request);
            CheckResponse(response);

            orgs.AddRange(response.Data.Organizations);

            while (response.Data.NextPage != null)
            {
                request = new RestRequest(response.Data.NextPage, Method.GET);

                response = _restClient.Execute<SearchOrganizationsResponse>(request);
                CheckResponse(response);

                orgs.AddRange(response.Data.Organizations);
            }

            return orgs;
        }

        /// <summary>
        /// Exact-match lookup in the shared CustomFieldTypes list.
        /// </summary>
        private static bool IsCustomTicketField(TicketField ticketField)
        {
            return CustomFieldTypes.Contains(ticketField.Type);
        }

        /// <summary>
        /// Every request passes through here. The method returns normally only from the default
        /// branch, when the body parses with no Error. Every other path throws ZendeskException
        /// carrying the status code, status description and any RetryAfter value. Outside 401 and
        /// 429, the status code itself is not checked; the outcome rests on ResponseStatus and the
        /// body.
        /// </summary>
        private static void CheckResponse(IRestResponse response)
        {
            string errorMessage;
            long? retryAfter = null;

            switch (response.StatusCode)
            {
                case HttpStatusCode.Unauthorized:
                    errorMessage = "Failed to authenticate. Please verify the Zendesk user and token are valid.";
                    break;
                // 429 is matched by a numeric cast.
                case (HttpStatusCode)429:
                    errorMessage =
                        $"The following error has occured with Description: {response.StatusDescription}, Status Code: {response.StatusCode}";
                    // With a "Retry-After: 30" header, RetryAfter is 30 and the message ends with
                    // ", Retry After: 30 seconds", so callers can wait before retrying. Without
                    // the header, RetryAfter stays null.
                    var retryAfterHeader = response.Headers.FirstOrDefault(header => header.Name == "Retry-After");
                    if (retryAfterHeader != null)
                    {
                        retryAfter = Convert.ToInt64(retryAfterHeader.Value);
                        errorMessage = $"{errorMessage}, Retry After: {retryAfter} seconds";
                    }

                    break;
                default:
                    // Error, TimedOut or Aborted means the request failed at the transport level. The
                    // body, if any, follows the error/title/message shape read into ErrorResponse.
                    if (response.ResponseStatus == ResponseStatus.Error ||
                        response.ResponseStatus == ResponseStatus.TimedOut ||
                        response.ResponseStatus == ResponseStatus.Aborted)
                    {
                        var errorResponse = Deserialize<ErrorResponse>(response.Content);
                        errorMessage = FormatError(response, errorResponse);
                    }
                    else
                    {
                        var zenResponse = Deserialize<ZendeskResponse>(response.Content);
                        // Success bodies have no Error value, and a null parse result also counts
                        // as success, so the method returns without throwing.
                        if (zenResponse?.Error == null)
                        {
                            return;
                        }

                        errorMessage = FormatError(zenResponse);
                    }

                    break;
            }

            throw new ZendeskException(errorMessage)
            {
                    StatusCode = (int?)response.StatusCode,
                    StatusDescription = response.StatusDescription,
                    RetryAfter = retryAfter
            };
        }

        /// <summary>
        /// Only JsonReaderException is wrapped, with the raw body as the message so that
        /// unparseable content is visible; other exceptions from the call propagate unchanged.
        /// </summary>
        private static T Deserialize<T>(string json) 
        {
            try
            {
                return JsonConvert.DeserializeObject<T>(json);
            }
            catch (JsonReaderException jsonReaderException)
            {
                throw new ZendeskException(json, jsonReaderException);
            }
        }

        /// <summary>
        /// Details is read as a JValue, and its Value is appended only when non-null. Error
        /// "RecordNotFound" with Description "Not found" gives "Error: RecordNotFound, Description:
        /// Not found.".
        /// </summary>
        private static string FormatError(ZendeskResponse response)
        {
            var message = $"Error: {response.Error}, Description: {response.Description}.";
            var details = ((Newtonsoft.Json.Linq.JValue)response.Details)?.Value;

            if (details != null)
            {
                message = $"{message} Details: {details}";
            }

            return message;
        }

        /// <summary>
        /// Always starts with RestSharp's own ErrorMessage. When the body parsed, it then appends
        /// the nested Error's Title and Message.
        /// </summary>
        private static string FormatError(IRestResponse restResponse, ErrorResponse errorResponse)
        {
            var message = $"RestSharp error: {restResponse.ErrorMessage}.";

            if (errorResponse != null)
            {
                message =
                    $"{message} Error: {errorResponse.Error.Title}, Description: {errorResponse.Error.Message}.";
            }

            return message;
        }
    }
}
