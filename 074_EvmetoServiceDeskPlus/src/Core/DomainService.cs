/*
 * Puts request, note, task, worklog, user, technician and lookup operations on top of resource
 * mappers that the injected factory hands out. Each call asks the factory for a mapper for the
 * target resource type. Notes, tasks and worklogs are reached by extending a request mapper's path
 * with the parent id, and task worklogs by extending it twice. Overloads that take an object
 * instead of ids read the primary and parent keys from it through the resource data map, then
 * delegate to the id-based overload. Closing and putting a request on hold are field updates sent
 * through UpdateRequest.
 */
using System.Collections.Generic;
using System.Linq;
using System.Management.Automation;
using EnsureThat;
using Evmeto.IntegrationModule.Common.Extensions;
using Evmeto.ServiceDeskPlus.Exceptions;
using Evmeto.ServiceDeskPlus.Helpers;
using Evmeto.ServiceDeskPlus.Interfaces;
using Evmeto.ServiceDeskPlus.Model;

namespace Evmeto.ServiceDeskPlus.Core
{
    /// <summary>
    /// Holds no state of its own beyond the two collaborators set in the constructor, so every
    /// operation works only from its arguments and what the mappers return.
    /// </summary>
    internal sealed class DomainService : IDomainService
    {
        /// <summary>
        /// Source of every mapper this class uses; it is asked again on each call rather than a
        /// mapper being kept in a field.
        /// </summary>
        private readonly IResourceMapperFactory _mapperFactory;
        /// <summary>
        /// Reads primary keys, parent keys and field definitions out of arbitrary input objects for
        /// a given resource type.
        /// </summary>
        private readonly IResourceDataMap _resourceDataMap;

        public DomainService(IResourceDataMap resourceDataMap,
                             IResourceMapperFactory mapperFactory)
        {
            // EnsureThat throws on null and passes the value through, so an instance can never
            // hold a null collaborator.
            _mapperFactory = Ensure.Any.IsNotNull(mapperFactory, nameof(mapperFactory));
            _resourceDataMap = Ensure.Any.IsNotNull(resourceDataMap, nameof(resourceDataMap));
        }

        /// <summary>
        /// Closing is an ordinary request update: the closure code is normalised to an id first,
        /// then three fields are sent through UpdateRequest.
        /// </summary>
        public dynamic CloseRequest(string requestId, ClosureInfo closureInfo)
        {
            Ensure.String.IsNotNullOrEmpty(requestId, nameof(requestId));
            Ensure.Any.IsNotNull(closureInfo, nameof(closureInfo));

            // An empty or missing closure code skips the lookup and is sent unchanged inside
            // ClosureInfo.
            if (closureInfo.ClosureCode.IsNotNullOrEmpty())
            {
                // Overwrites the code on the caller's ClosureInfo object, so after the call it
                // holds the id, e.g. a name lookup that yields "7" leaves ClosureCode as "7";
                // reusing the object later takes the integer shortcut in GetClosureCodeId.
                closureInfo.ClosureCode = GetClosureCodeId(closureInfo.ClosureCode);
            }

            // Status is fixed to "Closed"; the whole ClosureInfo object travels as a single value
            // for the mapper to serialise.
            var closeRequestData = new Dictionary<string, object>
                                   {
                                       {"IsFirstCallResolution", closureInfo.IsFirstCallResolution},
                                       {"Status", "Closed"},
                                       {"ClosureInfo", closureInfo}
                                   };

            return UpdateRequest(requestId, closeRequestData);
        }


        /// <summary>
        /// The input object must carry a request primary key; otherwise GetPrimaryKey throws
        /// InvalidInputObjectException before anything is sent.
        /// </summary>
        public dynamic CloseRequest(object inputObject, ClosureInfo closureInfo)
        {
            Ensure.Any.IsNotNull(inputObject, nameof(inputObject));
            Ensure.Any.IsNotNull(closureInfo, nameof(closureInfo));

            string requestId = GetPrimaryKey(ResourceTypes.Request, inputObject);

            return CloseRequest(requestId, closureInfo);
        }

        /// <summary>
        /// The values dictionary goes to the mapper's Insert as given; this method adds no checks
        /// or defaults.
        /// </summary>
        public dynamic CreateRequest(IDictionary<string, object> values)
        {
            return CreateRequestMapper().Insert(values);
        }

        /// <summary>
        /// The mapper is scoped beneath the given request, so Insert creates the note as a child of
        /// that request.
        /// </summary>
        public dynamic CreateRequestNote(string requestId, IDictionary<string, object> values)
        {
            var mapper = CreateRequestNoteMapper(requestId);

            return mapper.Insert(values);
        }

        /// <summary>
        /// Takes a request object, not a note object, and uses its primary key as the parent for
        /// the new note.
        /// </summary>
        public dynamic CreateRequestNote(object inputObject, IDictionary<string, object> values)
        {
            Ensure.Any.IsNotNull(inputObject, nameof(inputObject));

            string requestId = GetPrimaryKey(ResourceTypes.Request, inputObject);

            return CreateRequestNote(requestId, values);
        }

        /// <summary>
        /// Same pattern as notes: a request-scoped mapper inserts the task under that request.
        /// </summary>
        public dynamic CreateRequestTask(string requestId, IDictionary<string, object> values)
        {
            var mapper = CreateRequestTaskMapper(requestId);
            return mapper.Insert(values);
        }

        public dynamic CreateRequestTask(object inputObject, IDictionary<string, object> values)
        {
            Ensure.Any.IsNotNull(inputObject, nameof(inputObject));

            string requestId = GetPrimaryKey(ResourceTypes.Request, inputObject);

            return CreateRequestTask(requestId, values);
        }

        /// <summary>
        /// The input is a task, so two keys are read from it: its own key is the task id and its
        /// parent key is the owning request id; the worklog path needs both.
        /// </summary>
        public dynamic CreateRequestTaskWorklog(object inputObject, IDictionary<string, object> values)
        {
            Ensure.Any.IsNotNull(inputObject, nameof(inputObject));

            string taskId = GetPrimaryKey(ResourceTypes.RequestTask, inputObject);
            string requestId = GetParentKey(ResourceTypes.RequestTask, inputObject);

            return CreateRequestTaskWorklog(requestId, taskId, values);
        }

        /// <summary>
        /// The mapper path is request, then task, then worklog, so the worklog is created under
        /// that specific task.
        /// </summary>
        public dynamic CreateRequestTaskWorklog(string requestId, string taskId, IDictionary<string, object> values)
        {
            var mapper = CreateRequestTaskWorklogMapper(requestId, taskId);

            return mapper.Insert(values);
        }

        /// <summary>
        /// Worklogs here hang directly off the request, not off a task.
        /// </summary>
        public dynamic CreateRequestWorklog(string requestId, IDictionary<string, object> values)
        {
            var mapper = CreateRequestWorklogMapper(requestId);

            return mapper.Insert(values);
        }

        /// <summary>
        /// Reads only the request's primary key; the object is treated as a request.
        /// </summary>
        public dynamic CreateRequestWorklog(object inputObject, IDictionary<string, object> values)
        {
            Ensure.Any.IsNotNull(inputObject, nameof(inputObject));

            string requestId = GetPrimaryKey(ResourceTypes.Request, inputObject);

            return CreateRequestWorklog(requestId, values);
        }

        /// <summary>
        /// Exact-match search on the "Name" field; with no match the result is null, and with
        /// several matches the first one the mapper returns wins.
        /// </summary>
        public dynamic GetObjectByName(ResourceType resourceType, string name)
        {
            Ensure.Any.IsNotNull(resourceType, nameof(resourceType));
            Ensure.String.IsNotNullOrEmpty(name, nameof(name));

            var searchInfo = new SearchInfo(SearchCriteria.EqualTo("Name", name));

            var mapper = CreateResourceMapper(resourceType);
            var results = mapper.Get(searchInfo);
            return results.FirstOrDefault();
        }

        /// <summary>
        /// With no search info, the result is whatever the type's mapper returns for a plain Get.
        /// </summary>
        public IEnumerable<dynamic> GetObjects(ResourceType resourceType)
        {
            var mapper = CreateResourceMapper(resourceType);
            return mapper.Get();
        }

        /// <summary>
        /// All criteria are wrapped in one SearchInfo and handed to the mapper; how they combine is
        /// decided there.
        /// </summary>
        public IEnumerable<dynamic> GetObjects(ResourceType resourceType, IEnumerable<SearchCriteria> searchCriteria)
        {
            var info = new SearchInfo(searchCriteria);

            var mapper = CreateResourceMapper(resourceType);
            return mapper.Get(info);
        }

        /// <summary>
        /// params form of the overload above, so criteria can be listed inline; an empty list still
        /// builds a SearchInfo.
        /// </summary>
        public IEnumerable<dynamic> GetObjects(ResourceType resourceType, params SearchCriteria[] searchCriteria)
        {
            var info = new SearchInfo(searchCriteria);

            var mapper = CreateResourceMapper(resourceType);
            return mapper.Get(info);
        }

        /// <summary>
        /// Looks up a single request through the top-level request mapper by its id.
        /// </summary>
        public dynamic GetRequestById(string requestId)
        {
            Ensure.String.IsNotNullOrEmpty(requestId, nameof(requestId));

            var mapper = CreateRequestMapper();
            var request = mapper.Get(requestId);

            return request;
        }

        /// <summary>
        /// Requesters are the user records whose technician flag is false.
        /// </summary>
        public IEnumerable<dynamic> GetRequesters(SearchInfo searchInfo)
        {
            // The field definition is taken from the technician resource type, and its DisplayName
            // is used as the property key on the user records returned below.
            var isTechnicianField = GetFieldInfo(ResourceTypes.Technician, "is_technician");

            var mapper = CreateUserMapper();
            var requests = mapper.Get(searchInfo);

            // The value is cast straight to bool. A missing property, a null value or a non-bool
            // value throws here, during enumeration, instead of being skipped. Only users whose
            // value is false are kept.
            return requests.Where(x => !(bool) x.Properties[isTechnicianField.DisplayName].Value);
        }

        /// <summary>
        /// Reads one note through a mapper scoped to the given request.
        /// </summary>
        public dynamic GetRequestNote(string requestId, string noteId)
        {
            var mapper = CreateRequestNoteMapper(requestId);

            return mapper.Get(noteId);
        }

        /// <summary>
        /// The search runs only within the notes of the given request.
        /// </summary>
        public IEnumerable<dynamic> GetRequestNotes(string requestId, SearchInfo searchInfo)
        {
            var mapper = CreateRequestNoteMapper(requestId);

            var requests = mapper.Get(searchInfo);
            return requests;
        }

        /// <summary>
        /// Takes a request object and uses its primary key to find the notes.
        /// </summary>
        public IEnumerable<dynamic> GetRequestNotes(object inputObject, SearchInfo searchInfo)
        {
            Ensure.Any.IsNotNull(inputObject, nameof(inputObject));

            string requestId = GetPrimaryKey(ResourceTypes.Request, inputObject);

            return GetRequestNotes(requestId, searchInfo);
        }

        /// <summary>
        /// Searches requests through the top-level request mapper; the mapper's result is returned
        /// unchanged.
        /// </summary>
        public IEnumerable<dynamic> GetRequests(SearchInfo searchInfo)
        {
            var mapper = CreateRequestMapper();
            var requests = mapper.Get(searchInfo);

            return requests;
        }

        /// <summary>
        /// Both ids are required: the request scopes the mapper and the task id selects the record.
        /// </summary>
        public dynamic GetRequestTask(string requestId, string taskId)
        {
            Ensure.String.IsNotNullOrEmpty(requestId, nameof(requestId));
            Ensure.String.IsNotNullOrEmpty(taskId, nameof(taskId));

            var mapper = CreateRequestTaskMapper(requestId);
            var request = mapper.Get(taskId);

            return request;
        }

        /// <summary>
        /// Lists tasks of one request, filtered by searchInfo.
        /// </summary>
        public IEnumerable<dynamic> GetRequestTasks(string requestId, SearchInfo searchInfo)
        {
            Ensure.String.IsNotNullOrEmpty(requestId, nameof(requestId));

            var mapper = CreateRequestTaskMapper(requestId);

            var requests = mapper.Get(searchInfo);
            return requests;
        }

        /// <summary>
        /// Reads the request id from a request object, then delegates.
        /// </summary>
        public IEnumerable<dynamic> GetRequestTasks(object inputObject, SearchInfo searchInfo)
        {
            Ensure.Any.IsNotNull(inputObject, nameof(inputObject));

            string requestId = GetPrimaryKey(ResourceTypes.Request, inputObject);

            return GetRequestTasks(requestId, searchInfo);
        }

        /// <summary>
        /// Reads one worklog through a mapper nested request, then task.
        /// </summary>
        public dynamic GetRequestTaskWorklog(string requestId, string taskId, string worklogId)
        {
            Ensure.String.IsNotNullOrEmpty(requestId, nameof(requestId));
            Ensure.String.IsNotNullOrEmpty(worklogId, nameof(worklogId));

            var mapper = CreateRequestTaskWorklogMapper(requestId, taskId);
            dynamic worklog = mapper.Get(worklogId);

            return worklog;
        }

        /// <summary>
        /// The search is limited to worklogs of one task within one request.
        /// </summary>
        public IEnumerable<dynamic> GetRequestTaskWorklogs(string requestId, string taskId, SearchInfo searchInfo)
        {
            Ensure.String.IsNotNullOrEmpty(requestId, nameof(requestId));

            var mapper = CreateRequestTaskWorklogMapper(requestId, taskId);
            var worklogs = mapper.Get(searchInfo);
            return worklogs;
        }

        /// <summary>
        /// Like the task-worklog create overload, the input is a task: its primary key is the task
        /// id and its parent key the request id.
        /// </summary>
        public IEnumerable<dynamic> GetRequestTaskWorklogs(object inputObject, SearchInfo searchInfo)
        {
            Ensure.Any.IsNotNull(inputObject, nameof(inputObject));

            string taskId = GetPrimaryKey(ResourceTypes.RequestTask, inputObject);
            string requestId = GetParentKey(ResourceTypes.RequestTask, inputObject);

            return GetRequestTaskWorklogs(requestId, taskId, searchInfo);
        }

        /// <summary>
        /// Fetches one request-level worklog; both ids must be non-empty.
        /// </summary>
        public dynamic GetRequestWorklog(string requestId, string worklogId)
        {
            Ensure.String.IsNotNullOrEmpty(requestId, nameof(requestId));
            Ensure.String.IsNotNullOrEmpty(worklogId, nameof(worklogId));

            var mapper = CreateRequestWorklogMapper(requestId);
            dynamic worklog = mapper.Get(worklogId);

            return worklog;
        }

        /// <summary>
        /// Lists worklogs attached directly to the request, filtered by searchInfo.
        /// </summary>
        public IEnumerable<dynamic> GetRequestWorklogs(string requestId, SearchInfo searchInfo)
        {
            Ensure.String.IsNotNullOrEmpty(requestId, nameof(requestId));

            var mapper = CreateRequestWorklogMapper(requestId);

            var worklogs = mapper.Get(searchInfo);
            return worklogs;
        }

        /// <summary>
        /// Reads the request id from a request object, then delegates.
        /// </summary>
        public IEnumerable<dynamic> GetRequestWorklogs(object inputObject, SearchInfo searchInfo)
        {
            Ensure.Any.IsNotNull(inputObject, nameof(inputObject));

            string requestId = GetPrimaryKey(ResourceTypes.Request, inputObject);

            return GetRequestWorklogs(requestId, searchInfo);
        }

        /// <summary>
        /// Looks up a technician through the technician mapper by id.
        /// </summary>
        public dynamic GetTechnicianById(string userId)
        {
            Ensure.String.IsNotNullOrEmpty(userId, nameof(userId));

            var mapper = CreateTechnicianMapper();
            var user = mapper.Get(userId);
            return user;
        }

        /// <summary>
        /// Filters on the "name" field and returns the first technician found, or null when none
        /// matches.
        /// </summary>
        public dynamic GetTechnicianByName(string userName)
        {
            var searchInfo = new SearchInfo(SearchCriteria.EqualTo("name", userName));
            return GetTechnicians(searchInfo).FirstOrDefault();
        }

        /// <summary>
        /// Searches through the technician mapper and returns its result unchanged.
        /// </summary>
        public IEnumerable<dynamic> GetTechnicians(SearchInfo searchInfo)
        {
            var mapper = CreateTechnicianMapper();
            return mapper.Get(searchInfo);
        }

        /// <summary>
        /// Same as the technician lookup, but through the user mapper.
        /// </summary>
        public dynamic GetUserById(string userId)
        {
            Ensure.String.IsNotNullOrEmpty(userId, nameof(userId));

            var mapper = CreateUserMapper();
            var user = mapper.Get(userId);
            return user;
        }

        /// <summary>
        /// Filters on the "name" field and returns the first user found, or null when none matches.
        /// </summary>
        public dynamic GetUserByName(string userName)
        {
            var searchInfo = new SearchInfo(SearchCriteria.EqualTo("name", userName));

            return GetUsers(searchInfo).FirstOrDefault();
        }

        /// <summary>
        /// Searches through the user mapper and returns its result unchanged.
        /// </summary>
        public IEnumerable<dynamic> GetUsers(SearchInfo searchInfo)
        {
            var mapper = CreateUserMapper();
            return mapper.Get(searchInfo);
        }

        /// <summary>
        /// Takes a PowerShell object and reads the request key from it through the data map.
        /// </summary>
        public dynamic PutRequestOnHold(PSObject inputObject, OnHoldSchedulerInfo value)
        {
            Ensure.Any.IsNotNull(inputObject, nameof(inputObject));

            string id = GetPrimaryKey(ResourceTypes.Request, inputObject);
            return PutRequestOnHold(id, value);
        }

        /// <summary>
        /// Sends a single field, onhold_scheduler, through UpdateRequest, which also checks that
        /// the request id is non-empty.
        /// </summary>
        public dynamic PutRequestOnHold(string requestId, OnHoldSchedulerInfo value)
        {
            var requestData = new Dictionary<string, object>
                              {
                                  {"onhold_scheduler", value}

                              };

            return UpdateRequest(requestId, requestData);
        }

        /// <summary>
        /// Resolves the request id from the object, then removes through the id overload.
        /// </summary>
        public void RemoveRequest(object request)
        {
            Ensure.Any.IsNotNull(request, nameof(request));

            string id = GetPrimaryKey(ResourceTypes.Request, request);
            RemoveRequest(id);
        }

        /// <summary>
        /// Deletes through the top-level request mapper.
        /// </summary>
        public void RemoveRequest(string requestId)
        {
            Ensure.String.IsNotNullOrEmpty(requestId, nameof(requestId));

            var mapper = CreateRequestMapper();
            mapper.Remove(requestId);
        }

        /// <summary>
        /// The input is a note: its parent key is the request id and its primary key the note id.
        /// </summary>
        public void RemoveRequestNote(object inputObject)
        {
            Ensure.Any.IsNotNull(inputObject, nameof(inputObject));

            string requestId = GetParentKey(ResourceTypes.RequestNote, inputObject);
            string noteId = GetPrimaryKey(ResourceTypes.RequestNote, inputObject);

            RemoveRequestNote(requestId, noteId);
        }

        /// <summary>
        /// Both ids are needed because the note mapper is scoped to the request.
        /// </summary>
        public void RemoveRequestNote(string requestId, string noteId)
        {
            Ensure.String.IsNotNullOrEmpty(requestId, nameof(requestId));
            Ensure.String.IsNotNullOrEmpty(noteId, nameof(noteId));

            var mapper = CreateRequestNoteMapper(requestId);
            mapper.Remove(noteId);
        }

        /// <summary>
        /// Reads the parent request id and the task's own id from a task object.
        /// </summary>
        public void RemoveRequestTask(object inputObject)
        {
            Ensure.Any.IsNotNull(inputObject, nameof(inputObject));

            string requestId = GetParentKey(ResourceTypes.RequestTask, inputObject);
            string taskId = GetPrimaryKey(ResourceTypes.RequestTask, inputObject);

            RemoveRequestTask(requestId, taskId);
        }

        /// <summary>
        /// Deletes the task through a mapper scoped to its request.
        /// </summary>
        public void RemoveRequestTask(string requestId, string taskId)
        {
            Ensure.String.IsNotNullOrEmpty(requestId, nameof(requestId));
            Ensure.String.IsNotNullOrEmpty(taskId, nameof(taskId));

            var mapper = CreateRequestTaskMapper(requestId);
            mapper.Remove(taskId);
        }

        /// <summary>
        /// All three ids are checked because each is a step in the mapper path or the record key.
        /// </summary>
        public void RemoveRequestTaskWorklog(string requestId, string taskId, string worklogId)
        {
            Ensure.String.IsNotNullOrEmpty(requestId, nameof(requestId));
            Ensure.String.IsNotNullOrEmpty(taskId, nameof(taskId));
            Ensure.String.IsNotNullOrEmpty(worklogId, nameof(worklogId));

            var mapper = CreateRequestTaskWorklogMapper(requestId, taskId);
            mapper.Remove(worklogId);
        }

        /// <summary>
        /// Deletes a worklog attached directly to the request.
        /// </summary>
        public void RemoveRequestWorklog(string requestId, string worklogId)
        {
            Ensure.String.IsNotNullOrEmpty(requestId, nameof(requestId));
            Ensure.String.IsNotNullOrEmpty(worklogId, nameof(worklogId));

            var mapper = CreateRequestWorklogMapper(requestId);
            mapper.Remove(worklogId);
        }

        /// <summary>
        /// Reads the request id from a request object, then delegates to the id overload.
        /// </summary>
        public dynamic UpdateRequest(object inputObject, IDictionary<string, object> values)
        {
            Ensure.Any.IsNotNull(inputObject, nameof(inputObject));

            string requestId = GetPrimaryKey(ResourceTypes.Request, inputObject);

            return UpdateRequest(requestId, values);
        }

        /// <summary>
        /// Shared update path: CloseRequest and PutRequestOnHold also arrive here with their own
        /// field dictionaries.
        /// </summary>
        public dynamic UpdateRequest(string requestId, IDictionary<string, object> values)
        {
            Ensure.String.IsNotNullOrEmpty(requestId, nameof(requestId));
            var mapper = CreateRequestMapper();

            return mapper.Update(requestId, values);
        }

        /// <summary>
        /// Updates one note through a mapper scoped to its request.
        /// </summary>
        public dynamic UpdateRequestNote(string requestId, string noteId, IDictionary<string, object> values)
        {
            Ensure.String.IsNotNullOrEmpty(requestId, nameof(requestId));
            Ensure.String.IsNotNullOrEmpty(noteId, nameof(noteId));

            var mapper = CreateRequestNoteMapper(requestId);

            return mapper.Update(noteId, values);
        }

        /// <summary>
        /// The input is a note: its parent key is the request id and its primary key the note id.
        /// </summary>
        public dynamic UpdateRequestNote(object inputObject, IDictionary<string, object> values)
        {
            Ensure.Any.IsNotNull(inputObject, nameof(inputObject));

            string requestId = GetParentKey(ResourceTypes.RequestNote, inputObject);
            string noteId = GetPrimaryKey(ResourceTypes.RequestNote, inputObject);

            return UpdateRequestNote(requestId, noteId, values);
        }

        /// <summary>
        /// Updates one task through a mapper scoped to its request.
        /// </summary>
        public dynamic UpdateRequestTask(string requestId, string taskId, IDictionary<string, object> values)
        {
            Ensure.String.IsNotNullOrEmpty(requestId, nameof(requestId));
            Ensure.String.IsNotNullOrEmpty(taskId, nameof(taskId));

            var mapper = CreateRequestTaskMapper(requestId);

            return mapper.Update(taskId, values);
        }

        /// <summary>
        /// The input is a task: its parent key is the request id and its primary key the task id.
        /// </summary>
        public dynamic UpdateRequestTask(object inputObject, IDictionary<string, object> values)
        {
            Ensure.Any.IsNotNull(inputObject, nameof(inputObject));

            string requestId = GetParentKey(ResourceTypes.RequestTask, inputObject);
            string taskId = GetPrimaryKey(ResourceTypes.RequestTask, inputObject);

            return UpdateRequestTask(requestId, taskId, values);
        }

        /// <summary>
        /// The mapper path is request, then task, and worklogId selects the record to update.
        /// </summary>
        public dynamic UpdateRequestTaskWorklog(string requestId, string taskId, string worklogId,
                                                IDictionary<string, object> values)
        {
            Ensure.String.IsNotNullOrEmpty(requestId, nameof(requestId));
            Ensure.String.IsNotNullOrEmpty(taskId, nameof(taskId));
            Ensure.String.IsNotNullOrEmpty(worklogId, nameof(worklogId));

            var mapper = CreateRequestTaskWorklogMapper(requestId, taskId);

            return mapper.Update(worklogId, values);
        }

        /// <summary>
        /// Updates a worklog attached directly to the request.
        /// </summary>
        public dynamic UpdateRequestWorklog(string requestId, string worklogId, IDictionary<string, object> values)
        {
            Ensure.String.IsNotNullOrEmpty(requestId, nameof(requestId));
            Ensure.String.IsNotNullOrEmpty(worklogId, nameof(worklogId));

            var mapper = CreateRequestWorklogMapper(requestId);

            return mapper.Update(worklogId, values);
        }

        /// <summary>
        /// Passes straight through to the data map; GetRequesters uses it to find the
        /// technician-flag property key.
        /// </summary>
        public ResourceFieldInfo GetFieldInfo(ResourceType resourceType, string fieldName)
        {
            return _resourceDataMap.GetFieldInfo(resourceType, fieldName);
        }

        /// <summary>
        /// Every request-scoped mapper below starts from this one.
        /// </summary>
        private IServiceDeskMapper CreateRequestMapper()
        {
            return CreateResourceMapper(ResourceTypes.Request);
        }

        /// <summary>
        /// ExtendPath nests the child type under the given parent id, giving a mapper for the notes
        /// of that one request.
        /// </summary>
        private IServiceDeskMapper CreateRequestNoteMapper(string requestId)
        {
            return CreateRequestMapper().ExtendPath(requestId, ResourceTypes.RequestNote);
        }

        /// <summary>
        /// Same nesting as notes, with the task type as the child.
        /// </summary>
        private IServiceDeskMapper CreateRequestTaskMapper(string requestId)
        {
            return CreateRequestMapper().ExtendPath(requestId, ResourceTypes.RequestTask);
        }

        /// <summary>
        /// Two levels of nesting: tasks under requestId, then worklogs under taskId, so both ids
        /// end up in the path.
        /// </summary>
        private IServiceDeskMapper CreateRequestTaskWorklogMapper(string requestId, string taskId)
        {
            return CreateRequestMapper()
                   .ExtendPath(requestId, ResourceTypes.RequestTask)
                   .ExtendPath(taskId, ResourceTypes.RequestTaskWorklog);
        }

        /// <summary>
        /// A single level of nesting gives request-level worklogs, separate from task worklogs.
        /// </summary>
        private IServiceDeskMapper CreateRequestWorklogMapper(string requestId)
        {
            return CreateRequestMapper().ExtendPath(requestId, ResourceTypes.RequestWorklog);
        }

        /// <summary>
        /// All mapper creation goes through here, so the factory is the only source of mappers.
        /// </summary>
        private IServiceDeskMapper CreateResourceMapper(ResourceType resourceType)
        {
            return _mapperFactory.CreateMapper(resourceType);
        }

        private IServiceDeskMapper CreateTechnicianMapper()
        {
            return CreateResourceMapper(ResourceTypes.Technician);
        }

        private IServiceDeskMapper CreateUserMapper()
        {
            return CreateResourceMapper(ResourceTypes.User);
        }

        /// <summary>
        /// Accepts either an id or a name: an integer string such as "12" is returned as is without
        /// any lookup, and anything else is looked up as a closure code by name.
        /// </summary>
        private string GetClosureCodeId(string idOrName)
        {
            if (idOrName.IsIntegerNumber())
            {
                return idOrName;
            }

            var closureCode = GetObjectByName(ResourceTypes.ClosureCode, idOrName);

            // An unknown name stops the close before any update is sent.
            if (closureCode == null)
            {
                throw ExceptionFactory.ResourceNotFoundException(ResourceTypes.ClosureCode, idOrName);
            }

            // The id is read as the data map reads any record's primary key.
            string id = GetPrimaryKey(ResourceTypes.ClosureCode, (object)closureCode);
            // The resolved id replaces the name on ClosureInfo in CloseRequest.
            return id;
        }

        /// <summary>
        /// A missing or empty parent key becomes InvalidInputObjectException for the given type, so
        /// callers never receive an empty parent id.
        /// </summary>
        private string GetParentKey(ResourceType resourceType, object inputObject)
        {
            return _resourceDataMap.GetParentKey(resourceType, inputObject)
                                   .ThrowIfNullOrEmpty(() => ExceptionFactory.InvalidInputObjectException(resourceType));
        }

        /// <summary>
        /// A missing or empty primary key becomes InvalidInputObjectException for the given type,
        /// so callers never receive an empty id.
        /// </summary>
        private string GetPrimaryKey(ResourceType resourceType, object inputObject)
        {
            return _resourceDataMap.GetPrimaryKey(resourceType, inputObject)
                                   .ThrowIfNullOrEmpty(() => ExceptionFactory.InvalidInputObjectException(resourceType));
        }
    }
}
