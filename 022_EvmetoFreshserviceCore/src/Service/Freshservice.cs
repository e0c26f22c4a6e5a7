using System.Collections.Generic;
using System.Linq;
using Evmeto.Freshservice.Core.Data;
using Evmeto.Freshservice.Core.Extensions;
using Evmeto.Freshservice.Core.Service.FieldProvider;
using Evmeto.Freshservice.Core.Service.RestData;
using RestSharp;

namespace Evmeto.Freshservice.Core.Service
{
    /// <summary>
    /// An instance of Freshservice
    /// </summary>
    public class Freshservice : IFreshservice
    {
        /// <summary>
        /// Initialises a new instance of the <see cref="Freshservice" /> class.
        /// </summary>
        /// <param name="config">The configuration.</param>
        public Freshservice(FreshserviceConfig config)
        {
            Config = config;
            // The REST client is built once from the configuration and shared by every call on
            // this instance.
            _restClient = new FreshserviceRestClient(config);
        }

        private readonly FreshserviceRestClient _restClient;

        /// <summary>
        /// Gets the Freshservice configuration.
        /// </summary>
        /// <value>
        /// The configuration.
        /// </value>
        public FreshserviceConfig Config { get; }

        /// <summary>
        /// Adds a note to a ticket.
        /// </summary>
        /// <param name="ticketId">The ticket identifier.</param>
        /// <param name="noteData">The note content.</param>
        /// <returns>Details of the new note</returns>
        public IDictionary<string, object> AddTicketNote(long ticketId, IDictionary<string, object> noteData)
        {
            var restRequest = RequestFactory.RequestForAddTicketNote(ticketId, noteData);
            var responseChecker = new FreshserviceResponseChecker<AddTicketNoteResponse>();
            var response = _restClient.Execute(restRequest, responseChecker);

            return response.conversation;
        }

        /// <summary>
        /// Adds a note to a ticket with a file attachment.
        /// </summary>
        /// <param name="ticketId">The ticket identifier.</param>
        /// <param name="noteData">The note content.</param>
        /// <param name="fileName">Name of the file.</param>
        /// <param name="bytes">The file contents.</param>
        /// <returns>Details of the new note</returns>
        public IDictionary<string, object> AddTicketNoteWithAttachment(long ticketId, IDictionary<string, object> noteData,
            string fileName, byte[] bytes)
        {
            var restRequest = RequestFactory.RequestForAddTicketNoteWithAttachment(ticketId, noteData, fileName, bytes);
            var responseChecker = new FreshserviceResponseChecker<AddTicketNoteResponse>();
            var response = _restClient.Execute(restRequest, responseChecker);

            return response.conversation;
        }

        /// <summary>
        /// Creates a ticket.
        /// </summary>
        /// <param name="data">The ticket parameters</param>
        /// <returns>
        /// Details of the new ticket
        /// </returns>
        public IDictionary<string, object> CreateTicket(IDictionary<string, object> data)
        {
            // The priority check accepts either casing of the key. When neither is present, it
            // writes "priority" = 1 into the caller's own dictionary, so the caller sees the added
            // key after the call.
            if (!data.ContainsKey("priority") &&
                !data.ContainsKey("Priority"))
            {
                data["priority"] = 1;
            }

            var restRequest = RequestFactory.RequestForCreateTicket(data);
            var responseChecker = new FreshserviceResponseChecker<GetTicketResponse>();
            var response = _restClient.Execute(restRequest, responseChecker);
            return response.ticket;
        }

        /// <summary>
        /// Deletes a ticket.
        /// </summary>
        /// <param name="ticketId">The ticket identifier.</param>
        public void DeleteTicket(long ticketId)
        {
            // The ticket is fetched first, so a ticket that does not exist fails through the
            // normal ticket checker before any delete is sent.
            CheckTicketExists(ticketId);
            var restRequest = RequestFactory.RequestForDeleteTicket(ticketId);

            // Delete uses its own checker rather than FreshserviceResponseChecker, and its
            // response is not read.
            var response = new DeleteTicketResponseChecker();
            _restClient.Execute(restRequest, response);
        }

        /// <summary>
        /// Gets an agent.
        /// </summary>
        /// <param name="agentId">The agent identifier.</param>
        /// <returns>Returns a single agent.</returns>
        public IDictionary<string, object> GetAgent(long agentId)
        {
            var restRequest = RequestFactory.RequestForGetAgent(agentId);
            var responseChecker = new FreshserviceResponseChecker<GetAgentResponse>();
            var response = _restClient.Execute(restRequest, responseChecker);
            return response.agent;
        }

        /// <summary>
        /// Gets a list of agents.
        /// </summary>
        /// <returns>Returns all agents.</returns>
        public IEnumerable<Dictionary<string, object>> GetAgents()
        {
            var responseChecker = new FreshserviceResponseChecker<GetAgentsResponse>();
            return GetAgentsByPage("agents", responseChecker);
        }

        /// <summary>
        /// Gets a list of agents with the given state.
        /// </summary>
        /// <param name="state">The agent state.</param>
        /// <returns>Returns all agents with the given state.</returns>
        public IEnumerable<Dictionary<string, object>> GetAgents(string state)
        {
            var responseChecker = new FreshserviceResponseChecker<GetAgentsResponse>();
            return GetAgentsByPage("agents", responseChecker, Parameter("state", state));
        }

        /// <summary>
        /// Gets a department.
        /// </summary>
        /// <param name="departmentId">The department identifier.</param>
        /// <returns>Returns a single department.</returns>
        public IDictionary<string, object> GetDepartment(long departmentId)
        {
            var restRequest = RequestFactory.RequestForGetDepartment(departmentId);
            var responseChecker = new FreshserviceResponseChecker<GetDepartmentResponse>();
            var response = _restClient.Execute(restRequest, responseChecker);
            return response.department;
        }

        /// <summary>
        /// Gets a list of departments.
        /// </summary>
        /// <returns>Returns all departments.</returns>
        public IEnumerable<Dictionary<string, object>> GetDepartments()
        {
            var responseChecker = new FreshserviceResponseChecker<GetDepartmentsResponse>();
            return GetDepartmentsByPage("departments", responseChecker);
        }

        /// <summary>
        /// Gets departments by name
        /// </summary>
        /// <param name="name">The department name.</param>
        /// <returns>
        /// Returns all departments with the specified name
        /// </returns>
        public IEnumerable<Dictionary<string, object>> GetDepartments(string name)
        {
            // The name is wrapped as a quoted query expression: a name of Sales becomes
            // "name:'Sales'", double quotes included.
            var query = "\"name:'" + name + "'\"";

            var responseChecker = new FreshserviceResponseChecker<GetDepartmentsResponse>();
            return GetDepartmentsByPage("departments", responseChecker, Parameter("query", query));
        }
        /// <summary>
        /// Gets agents by email address.
        /// </summary>
        /// <param name="email">The email address.</param>
        /// <returns>Returns all agents with the specified email</returns>
        public IEnumerable<Dictionary<string, object>> GetAgentsByEmail(string email)
        {
            var responseChecker = new FreshserviceResponseChecker<GetAgentsResponse>();
            return GetAgentsByPage("agents", responseChecker, Parameter("email", email));
        }

        /// <summary>
        /// Gets agents by phone number.
        /// </summary>
        /// <param name="phone">The work phone number.</param>
        /// <returns>Returns all agents with the specified phone number</returns>
        public IEnumerable<Dictionary<string, object>> GetAgentsByPhone(string phone)
        {
            var responseChecker = new FreshserviceResponseChecker<GetAgentsResponse>();
            return GetAgentsByPage("agents", responseChecker, Parameter("work_phone_number", phone));
        }

        /// <summary>
        /// Gets agents by mobile number.
        /// </summary>
        /// <param name="mobile">The mobile phone number.</param>
        /// <returns>Returns all agents with the specified mobile number</returns>
        public IEnumerable<Dictionary<string, object>> GetAgentsByMobile(string mobile)
        {
            var responseChecker = new FreshserviceResponseChecker<GetAgentsResponse>();
            return GetAgentsByPage("agents", responseChecker, Parameter("mobile_phone_number", mobile));
        }

        /// <summary>
        /// Gets an asset.
        /// </summary>
        /// <param name="displayId">The asset's Display ID.</param>
        /// <returns>
        /// The asset
        /// </returns>
        public IDictionary<string, object> GetAsset(long displayId)
        {
            var restRequest = RequestFactory.RequestForGetAsset(displayId);
            var responseChecker = new FreshserviceResponseChecker<GetAssetResponse>();
            var response = _restClient.Execute(restRequest, responseChecker);
            return response.asset;
        }

        /// <summary>
        /// Gets a list of assets.
        /// </summary>
        /// <returns>A list of assets</returns>
        public IEnumerable<Dictionary<string, object>> GetAssets()
        {
            var responseChecker = new FreshserviceResponseChecker<GetAssetsResponse>();
            return GetAssetsByPage("assets", responseChecker);
        }

        /// <summary>
        /// Gets a list of assets matching the given name.
        /// </summary>
        /// <param name="name">The asset name.</param>
        /// <returns>A list of assets</returns>
        public IEnumerable<Dictionary<string, object>> GetAssets(string name)
        {
            // This builds the same quoted expression as the department search, but it is sent as
            // the "filter" parameter, not "query".
            var query = "\"name:'" + name + "'\"";

            var responseChecker = new FreshserviceResponseChecker<GetAssetsResponse>();
            return GetAssetsByPage("assets", responseChecker, Parameter("filter", query));
        }

        /// <summary>
        /// Gets a requester.
        /// </summary>
        /// <param name="requesterId">The requester identifier.</param>
        /// <returns>
        /// The requester
        /// </returns>
        public IDictionary<string, object> GetRequester(long requesterId)
        {
            var restRequest = RequestFactory.RequestForGetRequester(requesterId);
            var responseChecker = new FreshserviceResponseChecker<GetRequesterResponse>();
            var response = _restClient.Execute(restRequest, responseChecker);
            return response.requester;
        }

        /// <summary>
        /// Gets a list of requesters.
        /// </summary>
        /// <returns>A list of requesters</returns>
        public IEnumerable<Dictionary<string, object>> GetRequesters()
        {
            var responseChecker = new FreshserviceResponseChecker<GetRequestersResponse>();
            return GetRequestersByPage("requesters", responseChecker);
        }

        /// <summary>
        /// Gets a list of requesters with the given state.
        /// </summary>
        /// <param name="state">The requester state.</param>
        /// <returns>A list of requesters</returns>
        public IEnumerable<Dictionary<string, object>> GetRequesters(string state)
        {
            var responseChecker = new FreshserviceResponseChecker<GetRequestersResponse>();
            return GetRequestersByPage("requesters", responseChecker, Parameter("state", state));
        }

        /// <summary>
        /// Gets a list of requesters with the given email address.
        /// </summary>
        /// <param name="state">The requester state, or empty for any state.</param>
        /// <param name="email">The email.</param>
        /// <returns>A list of requesters</returns>
        public IEnumerable<Dictionary<string, object>> GetRequestersByEmail(string state, string email)
        {
            var responseChecker = new FreshserviceResponseChecker<GetRequestersResponse>();
            // A null or empty state leaves out the "state" parameter, so requesters in any state
            // match. Otherwise both filters are sent.
            return state.IsNullOrEmpty()
                ? GetRequestersByPage("requesters", responseChecker, Parameter("email", email))
                : GetRequestersByPage("requesters", responseChecker, Parameter("email", email), Parameter("state", state));
        }

        /// <summary>
        /// Gets a list of requesters with the given phoneNumber.
        /// </summary>
        /// <param name="state">The requester state, or empty for any state.</param>
        /// <param name="phone">The work phone number.</param>
        /// <returns>A list of requesters</returns>
        public IEnumerable<Dictionary<string, object>> GetRequestersByPhone(string state, string phone)
        {
            var responseChecker = new FreshserviceResponseChecker<GetRequestersResponse>();
            // A null or empty state means no state filter, as in GetRequestersByEmail.
            return state.IsNullOrEmpty()
                ? GetRequestersByPage("requesters", responseChecker, Parameter("work_phone_number", phone))
                : GetRequestersByPage("requesters", responseChecker, Parameter("work_phone_number", phone),
                    Parameter("state", state));
        }

        /// <summary>
        /// Gets a list of requesters with the given mobile Number.
        /// </summary>
        /// <param name="state">The requester state, or empty for any state.</param>
        /// <param name="mobile">The mobile phone number.</param>
        /// <returns>A list of requesters</returns>
        public IEnumerable<Dictionary<string, object>> GetRequestersByMobile(string state, string mobile)
        {
            var responseChecker = new FreshserviceResponseChecker<GetRequestersResponse>();
            // A null or empty state means no state filter, as in GetRequestersByEmail.
            return state.IsNullOrEmpty()
                ? GetRequestersByPage("requesters", responseChecker, Parameter("mobile_phone_number", mobile))
                : GetRequestersByPage("requesters", responseChecker, Parameter("mobile_phone_number", mobile),
                    Parameter("state", state));
        }

        /// <summary>
        /// Gets a list of tickets.
        /// </summary>
        /// <returns>A list of tickets</returns>
        public IList<Dictionary<string, object>> GetTickets(long workspaceId)
        {
            const string resource = "tickets";
            var responseChecker = new FreshserviceResponseChecker<GetTicketsResponse>();
            var parameters = new List<Parameter>();

            // Zero or a negative workspaceId sends no workspace filter, so tickets from every
            // workspace the account can see are listed.
            if (workspaceId > 0)
            {             
                parameters.Add(Parameter("workspace_id", workspaceId));
            }

            return GetTicketsByPage(resource, responseChecker, parameters.ToArray());
        }

        /// <summary>
        /// Gets a ticket.
        /// </summary>
        /// <param name="ticketId">The ticket identifier.</param>
        /// <param name="includeAsserts">Whether to include the ticket's assets.</param>
        /// <returns>
        /// A ticket
        /// </returns>
        public IDictionary<string, object> GetTicket(long ticketId, bool includeAsserts = false)
        {
            var restRequest = RequestFactory.RequestForGetTicket(ticketId);

            // The assets are asked for only on request. Without this parameter, the returned
            // ticket does not include them.
            if (includeAsserts)
            {
                restRequest.AddQueryParameter("include", "assets");
            }

            var responseChecker = new FreshserviceResponseChecker<GetTicketResponse>();
            var response = _restClient.Execute(restRequest, responseChecker);
            return response.ticket;
        }

        /// <summary>
        /// Gets a list of tickets with a given filter.
        /// </summary>
        /// <param name="filterName">Filter Name</param>
        /// <param name="workspaceId">Workspace Id.</param>
        /// <returns>A list of tickets</returns>
        public IList<Dictionary<string, object>> GetTickets(string filterName, long workspaceId)
        {
            var responseChecker = new FreshserviceResponseChecker<GetTicketsResponse>();
            // The filter name goes straight into the resource path as a query string. It is not
            // added through Parameter, so this helper does not encode it.
            var resource = "tickets?filter=" + filterName;
            var parameters = new List<Parameter>();

            if (workspaceId > 0)
            {
                parameters.Add(Parameter("workspace_id", workspaceId));
            }

            return GetTicketsByPage(resource, responseChecker, parameters.ToArray());
        }

        /// <summary>
        /// Gets a list of tickets with a given requester ID.
        /// </summary>
        /// <param name="requesterId">Requester ID</param>
        /// <param name="workspaceId">Workspace Id.</param>
        /// <returns>A list of tickets</returns>
        public IList<Dictionary<string, object>> GetTickets(long requesterId, long workspaceId)
        {
            // The requester query sits in the resource path itself. Workspace and paging values
            // are added as separate parameters.
            var resource = $"tickets/filter?query=\"requester_id:{requesterId}\"";
            var responseChecker = new FreshserviceResponseChecker<GetTicketsResponse>();
            var parameters = new List<Parameter>();

            if (workspaceId > 0)
            {
                parameters.Add(Parameter("workspace_id", workspaceId));
            }

            return GetTicketsByPage(resource, responseChecker, parameters.ToArray());
        }

        /// <summary>
        /// Gets a list of tickets with a given filter and requester email.
        /// </summary>
        /// <param name="filterName">Filter Name</param>
        /// <param name="requesterEmail">Requester Email.</param>
        /// <param name="workspaceId">Workspace Id.</param>
        /// <returns>A list of tickets</returns>
        public IList<Dictionary<string, object>> GetTickets(string filterName, string requesterEmail,long workspaceId)
        {
            var responseChecker = new FreshserviceResponseChecker<GetTicketsResponse>();
            // Both the email and filter parameters are always sent. Only the workspace filter is
            // optional.
            var parameters = new List<Parameter> { Parameter("email", requesterEmail), Parameter("filter", filterName) };

            if (workspaceId > 0)
            {
                parameters.Add(Parameter("workspace_id", workspaceId));
            }

            return GetTicketsByPage("tickets", responseChecker, parameters.ToArray());
        }

        /// <summary>
        /// Gets a list of tickets with a given requester email.
        /// </summary>
        /// <param name="requesterEmail">Requester Email.</param>
        /// <param name="workspaceId">Workspace Id.</param>
        /// <returns>A list of tickets</returns>
        public IList<Dictionary<string, object>> GetTicketsByEmail(string requesterEmail, long workspaceId)
        {
            var responseChecker = new FreshserviceResponseChecker<GetTicketsResponse>();
            
            var parameters = new List<Parameter> {Parameter("email", requesterEmail)};

            if (workspaceId > 0)
            {
                parameters.Add(Parameter("workspace_id", workspaceId));
            }

            return GetTicketsByPage("tickets", responseChecker, parameters.ToArray());
        }

        /// <summary>
        /// Gets a list of tickets from a given workspace.
        /// </summary>
        /// <param name="workspaceId">Workspace Id.</param>
        /// <returns>A list of tickets</returns>
        public IList<Dictionary<string, object>> GetTicketsByWorkspace(long workspaceId)
        {
            var responseChecker = new FreshserviceResponseChecker<GetTicketsResponse>();
            // Unlike the other ticket lists, this always sends workspace_id, even when it is zero
            // or less.
            return GetTicketsByPage("tickets", responseChecker, Parameter("workspace_id", workspaceId));
        }

        /// <summary>
        /// Gets conversations (notes) on a ticket.
        /// </summary>
        /// <param name="ticketId">The ticket identifier.</param>
        /// <returns>The list of conversations.</returns>
        public IList<Dictionary<string, object>> GetTicketNotes(long ticketId)
        {
            var resource = $"tickets/{ticketId}/conversations";
            var responseChecker = new FreshserviceResponseChecker<GetTicketConversationsResponse>();
            // The null argument becomes an empty parameter array in the paging code. Only
            // conversations that count as notes are kept, so a ticket with only replies gives an
            // empty list.
            return GetTicketConversationsByPage(resource, responseChecker, null)
                .Where(ConversationIsNote).ToList();
        }

        /// <summary>
        /// A conversation counts as a note only when it has a "source" entry equal to 2. Entries
        /// without "source" are left out.
        /// </summary>
        private static bool ConversationIsNote(IReadOnlyDictionary<string, object> conversation)
        {
            // see https://api.freshservice.com/#view_all_conversations for source values

            return conversation.TryGetValue("source", out var valObj) &&
                   (long) valObj == 2;
        }

        /// <summary>
        /// Gets a list of customised fields for assets.
        /// </summary>
        /// <returns>
        /// A list of custom asset fields
        /// </returns>
        public IList<FieldInfo> GetAssetFields()
        {
            return AssetFieldProvider.GetAssetFields();
        }

        /// <summary>
        /// Gets a list of customised fields for departments.
        /// </summary>
        /// <returns>
        /// A list of custom department fields
        /// </returns>
        public IList<FieldInfo> GetDepartmentFields()
        {
            return DepartmentFieldProvider.GetDepartmentFields();
        }

        /// <summary>
        /// Gets a list of customised fields for tickets.
        /// </summary>
        /// <returns>
        /// A list of custom ticket fields
        /// </returns>
        public IList<FieldInfo> GetTicketFields()
        {
            var restRequest = RequestFactory.RequestForGetTicketFields();
            var responseChecker = new FreshserviceResponseChecker<GetTicketFieldsResponse>();
            var response = _restClient.Execute(restRequest, responseChecker);
            return TicketFieldProvider.GetTicketFields(response.TicketFields);
        }

        /// <summary>
        /// Gets a list of customised fields for tickets.
        /// </summary>
        /// <returns>
        /// A list of custom ticket fields
        /// </returns>
        public IList<FieldInfo> GetTicketFields(long workspaceId)
        {
            var restRequest = RequestFactory.RequestForGetTicketFields();
            // The workspace id is sent as it is, even when it is zero or less, unlike the ticket
            // list methods, which leave it out.
            restRequest.AddQueryParameter("workspace_id", $"{workspaceId}");

            var responseChecker = new FreshserviceResponseChecker<GetTicketFieldsResponse>();
            var response = _restClient.Execute(restRequest, responseChecker);
            return TicketFieldProvider.GetTicketFields(response.TicketFields);
        }

        /// <summary>
        /// Gets a list of workspaces.
        /// </summary>
        /// <returns>A list of workspaces</returns>
        public IList<WorkspaceInfo> GetWorkspaceList()
        {
            var responseChecker = new FreshserviceResponseChecker<GetWorkspacesResponse>();
            // Each workspace record must carry "name" as a string and "id" as a long. The casts
            // throw if either is missing or has another type.
            return GetWorkspacesByPage("workspaces", responseChecker).
                Select(ws => new WorkspaceInfo
                {
                    Name = (string)ws["name"],
                    Id = (long)ws["id"]
                }).ToList();
        }

        /// <summary>
        /// Updates a ticket.
        /// </summary>
        /// <param name="ticketId">The ticket identifier.</param>
        /// <param name="data">The fields to update</param>
        public void UpdateTicket(long ticketId, IDictionary<string, object> data)
        {
            // The update goes through the same checker as a ticket read, but the updated ticket is
            // not returned.
            var responseChecker = new FreshserviceResponseChecker<GetTicketResponse>();
            var restRequest = RequestFactory.RequestForUpdateTicket(ticketId, data);
            _restClient.Execute(restRequest, responseChecker);
        }

        /// <summary>
        /// Existence is checked only by reading the ticket, so a missing ticket shows up as
        /// whatever the ticket checker raises for a failed GetTicket.
        /// </summary>
        private void CheckTicketExists(long ticketId)
        {
            GetTicket(ticketId);
        }

        /// <summary>
        /// Tickets are asked for 100 per page.
        /// </summary>
        private IList<Dictionary<string, object>> GetTicketsByPage(string resource,
            ResponseChecker<GetTicketsResponse> responseChecker, params Parameter[] parameters)
        {
            return GetRecordsByPage(resource, responseChecker, 100, parameters);
        }

        private IList<Dictionary<string, object>> GetTicketConversationsByPage(string resource,
            ResponseChecker<GetTicketConversationsResponse> responseChecker, params Parameter[] parameters)
        {
            return GetRecordsByPage(resource, responseChecker, 100, parameters);
        }

        private IEnumerable<Dictionary<string, object>> GetAgentsByPage(string resource,
            ResponseChecker<GetAgentsResponse> responseChecker, params Parameter[] parameters)
        {
            return GetRecordsByPage(resource, responseChecker, 100, parameters);
        }

        private IEnumerable<Dictionary<string, object>> GetAssetsByPage(string resource,
            ResponseChecker<GetAssetsResponse> responseChecker, params Parameter[] parameters)
        {
            // An itemsPerPage of zero means assets are fetched without a "per_page" parameter.
            return GetRecordsByPage(resource, responseChecker, 0, parameters);
        }

        private IEnumerable<Dictionary<string, object>> GetDepartmentsByPage(string resource,
            ResponseChecker<GetDepartmentsResponse> responseChecker, params Parameter[] parameters)
        {
            return GetRecordsByPage(resource, responseChecker, 100, parameters);
        }

        private IEnumerable<Dictionary<string, object>> GetWorkspacesByPage(string resource,
            ResponseChecker<GetWorkspacesResponse> responseChecker, params Parameter[] parameters)
        {
            return GetRecordsByPage(resource, responseChecker, 100, parameters);
        }

        /// <summary>
        /// Collects every page of a list endpoint into one list. It asks for page 1, 2, 3 and so on
        /// until a page comes back empty, so it always makes one more request than there are
        /// non-empty pages. For example, 250 records at 100 per page take four requests: pages 1 to
        /// 3, then an empty page 4.
        /// </summary>
        private IList<Dictionary<string, object>> GetRecordsByPage<T>(string resource,
            ResponseChecker<T> responseChecker,
            int itemsPerPage,
            params Parameter[] parameters) where T : GetRecordsResponse, new()
        {
            var entries = new List<Dictionary<string, object>>();
            var page = 1;

            // One request object is built once and reused for every page. Only the "page" value
            // changes between calls, so the other query parameters stay the same across pages.
            var restRequest = RequestFactory.RequestForGetRecords(resource, parameters);

            // An itemsPerPage of zero or less sends no "per_page" parameter, and the server's own
            // page size applies. Assets are paged this way.
            if (itemsPerPage > 0)
            {
                SetRequestParameter(restRequest, "per_page", 100);
            }

            while (true)
            {
                // This must run before each Execute, because it is the only thing that moves the
                // request on to the next page.
                SetRequestParameter(restRequest, "page", page);
                var response = _restClient.Execute(restRequest, responseChecker);
                var records = response.Records;

                // An empty page is the only way out of the loop, so an endpoint that kept
                // returning records would never stop.
                if (!records.Any())
                    break;

                entries.AddRange(records);
                page++;
            }

            return entries;
        }

        /// <summary>
        /// Requesters are paged by hand because their records are read from the "requesters" field
        /// rather than Records. No "per_page" is sent, so the server's default page size applies.
        /// </summary>
        private IList<Dictionary<string, object>> GetRequestersByPage(string resource,
            FreshserviceResponseChecker<GetRequestersResponse> responseChecker, params Parameter[] parameters)
        {
            var entries = new List<Dictionary<string, object>>();
            var page = 1;

            var restRequest = RequestFactory.RequestForGetRecords(resource, parameters);

            while (true)
            {
                SetRequestParameter(restRequest, "page", page);
                var response = _restClient.Execute(restRequest, responseChecker);
                var entriesOnPage = response.requesters;

                // As in GetRecordsByPage, the loop ends only on an empty page, which costs one
                // extra request after the last full page.
                if (!entriesOnPage.Any())
                    break;

                entries.AddRange(entriesOnPage);
                page++;
            }

            return entries;
        }

        /// <summary>
        /// Every filter value built here is sent as a query-string parameter, with the encode flag
        /// set.
        /// </summary>
        private static Parameter Parameter(string name, object value)
        {
            return new Parameter(name, value, ParameterType.QueryString, true);
        }

        /// <summary>
        /// Overwrites a parameter that is already on the request instead of adding a second copy.
        /// Without this, the reused paging request would gather one "page" parameter for each page
        /// fetched.
        /// </summary>
        private static void SetRequestParameter(IRestRequest request, string name, object value)
        {
            var existingParameter =
                request.Parameters.FirstOrDefault(p => p.Name == name);

            if (existingParameter == null)
            {
                request.AddParameter(name, value, ParameterType.QueryString);
            }
            else
            {
                existingParameter.Value = value;
            }
        }

        /// <summary>
        /// Gets a list of customised fields for agents.
        /// </summary>
        /// <returns>
        /// A list of custom agent fields
        /// </returns>
        public IList<FieldInfo> GetAgentFields()
        {
            return UserFieldProvider.GetAgentFields();
        }

        /// <summary>
        /// Gets a list of customised fields for requesters.
        /// </summary>
        /// <returns>
        /// A list of custom requester fields
        /// </returns>
        public IList<FieldInfo> GetRequesterFields()
        {
            return UserFieldProvider.GetRequesterFields();
        }

        /// <summary>
        /// Gets a list of customised fields for conversation notes
        /// </summary>
        /// <returns>A list of custom conversation note fields</returns>
        public IList<FieldInfo> GetTicketNoteFields()
        {
            return TicketNoteFieldProvider.GetTicketNoteFields();
        }
    }
}
