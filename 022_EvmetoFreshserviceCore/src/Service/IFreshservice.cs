/*
 * Declares the operations a Freshservice client offers for tickets, notes, assets, departments,
 * requesters, agents, field metadata and workspaces. Records move as string-keyed dictionaries of
 * field values: single lookups return IDictionary, list lookups return IEnumerable or IList of
 * Dictionary, and field definitions and workspaces come back as typed lists. Every ticket-list
 * query takes a workspace id. UpdateTicket and DeleteTicket return nothing.
 */
using System.Collections.Generic;
using Evmeto.Freshservice.Core.Data;

namespace Evmeto.Freshservice.Core.Service
{
    public interface IFreshservice
    {
        FreshserviceConfig Config { get; }
        IDictionary<string, object> AddTicketNote(long ticketId, IDictionary<string, object> noteData);
        /// <summary>
        /// The attachment is passed as a file name plus raw bytes, next to the same note dictionary
        /// that AddTicketNote takes.
        /// </summary>
        IDictionary<string, object> AddTicketNoteWithAttachment(long ticketId, IDictionary<string, object> noteData, string fileName, byte[] bytes);
        IDictionary<string, object> CreateTicket(IDictionary<string, object> data);
        IDictionary<string, object> GetAsset(long displayId);
        IEnumerable<Dictionary<string, object>> GetAssets();
        IEnumerable<Dictionary<string, object>> GetAssets(string name);
        IDictionary<string, object> GetDepartment(long departmentId);
        IEnumerable<Dictionary<string, object>> GetDepartments();
        IEnumerable<Dictionary<string, object>> GetDepartments(string name);
        IDictionary<string, object> GetTicket(long ticketId, bool includeAssets = false);
        IList<Dictionary<string, object>> GetTicketNotes(long ticketId);
        /// <summary>
        /// These overloads differ only by argument types: one long is the workspace id, while two
        /// longs are the requester id followed by the workspace id.
        /// </summary>
        IList<Dictionary<string, object>> GetTickets(long workspaceId);
        IList<Dictionary<string, object>> GetTickets(string filterName, long workspaceId);
        IList<Dictionary<string, object>> GetTickets(string filterName, string requesterEmail, long workspaceId);
        IList<Dictionary<string, object>> GetTickets(long requesterId, long workspaceId);
        /// <summary>
        /// Email lookup has its own name because GetTickets(string, long) already exists for filter
        /// names.
        /// </summary>
        IList<Dictionary<string, object>> GetTicketsByEmail(string requesterEmail, long workspaceId);
        IList<Dictionary<string, object>> GetTicketsByWorkspace(long workspaceId);
        IDictionary<string, object> GetRequester(long requesterId);
        IEnumerable<Dictionary<string, object>> GetRequesters();
        /// <summary>
        /// Requester lookups take the state argument first, but the agent email, phone and mobile
        /// lookups below take no state.
        /// </summary>
        IEnumerable<Dictionary<string, object>> GetRequesters(string state);
        IEnumerable<Dictionary<string, object>> GetRequestersByEmail(string state, string email);
        IEnumerable<Dictionary<string, object>> GetRequestersByPhone(string state, string phone);
        IEnumerable<Dictionary<string, object>> GetRequestersByMobile(string state, string mobile);
        IDictionary<string, object> GetAgent(long agentId);
        IEnumerable<Dictionary<string, object>> GetAgents();
        IEnumerable<Dictionary<string, object>> GetAgents(string state);
        IEnumerable<Dictionary<string, object>> GetAgentsByEmail(string email);
        IEnumerable<Dictionary<string, object>> GetAgentsByPhone(string phone);
        IEnumerable<Dictionary<string, object>> GetAgentsByMobile(string mobile);
        IList<FieldInfo> GetAssetFields();
        IList<FieldInfo> GetDepartmentFields();
        IList<FieldInfo> GetTicketFields();
        IList<FieldInfo> GetTicketFields(long workspaceId);
        IList<FieldInfo> GetTicketNoteFields();
        IList<FieldInfo> GetRequesterFields();
        IList<FieldInfo> GetAgentFields();
        IList<WorkspaceInfo> GetWorkspaceList();
        void UpdateTicket(long ticketId, IDictionary<string, object> data);
        void DeleteTicket(long ticketId); 
    }
}
