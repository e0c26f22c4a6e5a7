/*
 * Declares the domain operations callers use against ServiceDesk Plus: create, read, update and
 * remove requests and their notes, tasks, worklogs and task worklogs, close requests or put them
 * on hold, and look up users, technicians, requesters and named objects. Most operations come in
 * pairs. One form addresses the target by string IDs, parent first, and the other takes an input
 * object that stands for the target or its parent. Results are typed only as object or
 * IEnumerable<object>, so callers get no compile-time shape for what comes back.
 */
using System.Collections.Generic;
using Evmeto.ServiceDeskPlus.Model;
using Evmeto.ServiceDeskPlus.Core;

namespace Evmeto.ServiceDeskPlus.Interfaces
{
    /// <summary>
    /// Internal, so only code in this assembly can implement or call it. Members run roughly
    /// alphabetically by verb, and the last four follow after a blank line.
    /// </summary>
    internal interface IDomainService
    {
        /// <summary>
        /// Values maps field names to values. CreateRequest is the only create that needs no parent
        /// identifier.
        /// </summary>
        object CreateRequest(IDictionary<string, object> values);
        /// <summary>
        /// A note hangs off a request, so this create first needs the parent request, given either
        /// as its ID or as an input object.
        /// </summary>
        object CreateRequestNote(string requestId, IDictionary<string, object> values);
        object CreateRequestNote(object inputObject, IDictionary<string, object> values);
        object CreateRequestTask(string requestId, IDictionary<string, object> values);
        object CreateRequestTask(object inputObject, IDictionary<string, object> values);
        object CreateRequestTaskWorklog(object inputObject, IDictionary<string, object> values);
        /// <summary>
        /// Task worklogs sit two levels down, so the ID form needs both the request ID and the task
        /// ID.
        /// </summary>
        object CreateRequestTaskWorklog(string requestId, string taskId, IDictionary<string, object> values);
        object CreateRequestWorklog(string requestId, IDictionary<string, object> values);
        object CreateRequestWorklog(object inputObject, IDictionary<string, object> values);
        /// <summary>
        /// Closing takes a ClosureInfo instead of a field-value map.
        /// </summary>
        object CloseRequest(string requestId, ClosureInfo closureInfo);
        object CloseRequest(object inputObject, ClosureInfo closureInfo);
        /// <summary>
        /// Selects by the object's name, unlike the ID-based getters.
        /// </summary>
        object GetObjectByName(ResourceType resourceType, string name);
        IEnumerable<object> GetObjects(ResourceType resourceType);
        IEnumerable<object> GetObjects(ResourceType resourceType, IEnumerable<SearchCriteria> searchCriteria);
        /// <summary>
        /// A call with only a resource type binds to the single-argument overload, because C#
        /// prefers a method that applies without params expansion.
        /// </summary>
        IEnumerable<object> GetObjects(ResourceType resourceType, params SearchCriteria[] searchCriteria);
        object GetRequestById(string requestId);
        object GetRequestNote(string requestId, string noteId);
        IEnumerable<object> GetRequestNotes(string requestId, SearchInfo searchInfo);
        IEnumerable<object> GetRequestNotes(object inputObject, SearchInfo searchInfo);
        IEnumerable<object> GetRequests(SearchInfo searchInfo);
        object GetRequestTask(string requestId, string taskId);
        IEnumerable<object> GetRequestTasks(string requestId, SearchInfo searchInfo);
        IEnumerable<object> GetRequestTasks(object inputObject, SearchInfo searchInfo);
        IEnumerable<object> GetRequestTaskWorklogs(string requestId, string taskId, SearchInfo searchInfo);
        IEnumerable<object> GetRequestTaskWorklogs(object inputObject, SearchInfo searchInfo);
        object GetRequestWorklog(string requestId, string worklogId);
        IEnumerable<object> GetRequestWorklogs(string requestId, SearchInfo searchInfo);
        IEnumerable<object> GetRequestWorklogs(object inputObject, SearchInfo searchInfo);
        object GetTechnicianById(string userId);
        object GetTechnicianByName(string name);
        IEnumerable<object> GetTechnicians(SearchInfo searchInfo);
        object GetUserById(string userId);
        object GetUserByName(string userName);
        IEnumerable<object> GetUsers(SearchInfo searchInfo);
        void RemoveRequest(string requestId);
        /// <summary>
        /// This overload accepts the request itself as an object instead of its ID.
        /// </summary>
        void RemoveRequest(object request);
        void RemoveRequestNote(string requestId, string noteId);
        void RemoveRequestNote(object inputObject);
        void RemoveRequestTask(string requestId, string taskId);
        void RemoveRequestTask(object inputObject);
        /// <summary>
        /// Needs all three identifiers: request, task and worklog.
        /// </summary>
        void RemoveRequestTaskWorklog(string requestId, string taskId, string worklogId);
        void RemoveRequestWorklog(string requestId, string worklogId);
        object UpdateRequest(string requestId, IDictionary<string, object> values);
        object UpdateRequest(object inputObject, IDictionary<string, object> values);
        object UpdateRequestNote(string requestId, string noteId, IDictionary<string, object> values);
        object UpdateRequestNote(object inputObject, IDictionary<string, object> values);
        object UpdateRequestTask(string requestId, string taskId, IDictionary<string, object> values);
        object UpdateRequestTask(object inputObject, IDictionary<string, object> values);
        object UpdateRequestTaskWorklog(string requestId, string taskId, string worklogId, IDictionary<string, object> values);
        object UpdateRequestWorklog(string requestId, string worklogId, IDictionary<string, object> values);

        /// <summary>
        /// This is the only member that names PSObject directly; the other input-object overloads
        /// take plain object.
        /// </summary>
        object PutRequestOnHold(System.Management.Automation.PSObject inputObject, OnHoldSchedulerInfo value);
        object PutRequestOnHold(string requestId, OnHoldSchedulerInfo value);
        IEnumerable<object> GetRequesters(SearchInfo searchInfo);
        object GetRequestTaskWorklog(string requestId, string taskId, string worklogId);
    }
}
