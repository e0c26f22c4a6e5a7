/*
 * Implements the execution context against the Orchestrator web service through an
 * IOrchestratorService. Query operations turn the request's filters into service filters with a
 * FilterBuilder keyed by the data type, add extra filters taken from inputs, call the service and
 * publish the results through the response's filtering. Runbook queries also translate folder
 * paths into folder IDs with a separate lookup. Job operations build NewJobData both to create a
 * job and to cancel one.
 */
using Evmeto.IntegrationPack.RunbookManagement.Data;
using Evmeto.IntegrationPack.RunbookManagement.Service;
using System;
using System.Collections.Generic;
using System.Linq;
using Microsoft.SystemCenter.Orchestrator.Integration;

namespace Evmeto.IntegrationPack.RunbookManagement.Domain.Context
{
    public class ExecutionContextRestApi : ExecutionContext
    {
        private readonly IOrchestratorService _orchestratorService;

        public ExecutionContextRestApi(IActivityRequest request, IActivityResponse response, IOrchestratorService orchestratorService)
            : base(request, response)
        {
            _orchestratorService = orchestratorService;
        }

        public override int GetEvents()
        {
            var filterBuilder = new FilterBuilder(typeof(EventData), Request.Filters);
            var requestInfo = new RequestInfo
            {
                Filters = filterBuilder.Build()
            };

            var events = _orchestratorService.GetEvents(requestInfo);
            return Response.WithFiltering().PublishRange(events);
        }

        public override int GetJobs()
        {
            var filterBuilder = new FilterBuilder(typeof(JobData), Request.Filters);
            var requestInfo = new RequestInfo
            {
                Filters = filterBuilder.Build()
            };

            var orderBy = GetInputValue("Order By").AsString();
            // Sorting is requested only when Order By is set, and Descending is read only in that
            // case.
            if (!string.IsNullOrEmpty(orderBy))
            {
                requestInfo.OrderBy = GetApiName(orderBy);
                requestInfo.Descending = GetInputValue("Descending").AsBoolean();
            }

            var jobs = _orchestratorService.GetJobs(requestInfo);
            return Response.WithFiltering().PublishRange(jobs);
        }

        public override int GetRunbooks()
        {
            var filterBuilder = new FilterBuilder(typeof(RunbookData), Request.Filters);
            // Path and folder filters are added to the server-side query before it is built.
            AddPathFilter(filterBuilder);
            AddFolderPathFilter(filterBuilder);

            var requestInfo = new RequestInfo
            {
                Filters = filterBuilder.Build()
            };

            var runbooks = _orchestratorService.GetRunbooks(requestInfo);
            // A Folder Path input is also checked against the returned runbooks, so the result
            // stays limited to that path even when the folder lookup found nothing.
            runbooks = ApplyFolderPathFilter(runbooks);

            return Response.WithFiltering().PublishRange(runbooks);
        }

        private void AddPathFilter(FilterBuilder filterBuilder)
        {
            var path = GetInputValue("Path").AsString();
            // An empty Path input adds no filter and leaves the query unrestricted by path.
            if (string.IsNullOrEmpty(path))
            {
                return;
            }

            filterBuilder.AddFilter(new Filter("Path", Filter.Operator.Eq, Filter.Type.String, path));
        }

        private void AddFolderPathFilter(FilterBuilder filterBuilder)
        {
            var path = GetInputValue("Folder Path").AsString();
            var filterOperator = Filter.Operator.Eq;
            // The Folder Path input takes precedence and always uses Eq. A Folder Path filter,
            // with its own relation, is consulted only when the input is empty.
            if (string.IsNullOrEmpty(path))
            {
                path = GetFilterValue("Folder Path").AsString();
                if (string.IsNullOrEmpty(path))
                {
                    return;
                }

                // The relation's numeric value is reinterpreted as a Filter.Operator. Any relation
                // other than Eq or Ne adds no folder filter; for example, a Like relation leaves
                // the query unfiltered by folder.
                filterOperator = (Filter.Operator)GetFilterRelation("Folder Path");
                switch (filterOperator)
                {
                    case Filter.Operator.Eq:
                    case Filter.Operator.Ne:
                        break;
                    default:
                        return;
                }
            }

            var folder = GetFolder(path);
            // An unknown folder adds no filter at all.
            if (folder == null)
            {
                return;
            }

            filterBuilder.AddFilter(new Filter("FolderId", filterOperator, Filter.Type.Guid, folder.FolderId));
        }

        private IList<RunbookData> ApplyFolderPathFilter(IList<RunbookData> runbooks)
        {
            var folderPath = GetInputValue("Folder Path").AsString();
            if (string.IsNullOrEmpty(folderPath))
            {
                return runbooks;
            }

            // Compares the full folder path without regard to case, so "Sales" matches "sales" but
            // not a subfolder beneath it.
            return runbooks.Where(r => r.FolderPath.Equals(folderPath, StringComparison.OrdinalIgnoreCase)).ToList();
        }

        private FolderData GetFolder(string path)
        {
            var requestInfo = new RequestInfo();
            requestInfo.Filters.Add(new Filter("Path", Filter.Operator.Eq, Filter.Type.String, path));

            var folders = _orchestratorService.GetFolders(requestInfo);
            // Takes the first folder whose Path equals the given path, or null when none matches.
            return folders.FirstOrDefault();
        }


        public override void StopRunbook()
        {
            VerifyThat("Job ID").IsNotNullOrEmpty();
            var jobId = GetInputValue("Job ID").AsGuid();

            // The lookup makes a missing job fail with an ApplicationException before any update
            // is sent. The update then sets only Status, to "Canceled".
            var job = GetJob(jobId);
            if (job == null)
            {
                throw new ApplicationException("Could not find job.");
            }

            var updateJobData = new NewJobData
            {
                Status = "Canceled"
            };

            _orchestratorService.UpdateJob(jobId.ToString("D"), updateJobData);
        }

        private static string GetApiName(string name)
        {
            // Maps the display names of sort fields to API field names; for example, "Created"
            // becomes "CreationTime", and any other name passes through unchanged.
            switch (name)
            {
                case "Created":
                    return "CreationTime";
                case "Last Modified Time":
                    return "LastModifiedTime";
                case "Status":
                    return "Status";
                default:
                    return name;
            }
        }

        protected override RunbookServerData GetRunbookServer(Guid id)
        {
            var requestInfo = new RequestInfo
            {
                Filters =
                        {
                            new Filter("Id", Filter.Operator.Eq, Filter.Type.Guid, id)
                        }
            };

            // SingleOrDefault throws if more than one server matches the ID, and no match throws
            // the runbook server not found exception.
            var server = _orchestratorService.GetRunbookServers(requestInfo).SingleOrDefault();
            if (server == null)
            {
                throw ExceptionFactory.RunbookServerNotFound(id);
            }

            return server;
        }

        protected override IEnumerable<RunbookInstanceData> GetRunbookInstances(Guid jobId)
        {
            return _orchestratorService.GetRunbookInstances(jobId.ToString("D"));
        }

        protected override IEnumerable<RunbookInstanceParameterData> GetRunbookInstanceParameters(Guid runbookInstanceId)
        {
            var requestInfo = new RequestInfo
            {
                Filters =
                    {
                        new Filter("RunbookInstanceId", Filter.Operator.Eq, Filter.Type.Guid, runbookInstanceId)
                    }
            };

            // Fetches the parameters by the instance ID as a string in the "D" form.
            return _orchestratorService.GetRunbookInstanceParameters(runbookInstanceId.ToString("D"));
        }

        protected override JobData GetJob(Guid jobId)
        {
            var requestInfo = new RequestInfo
            {
                Filters =
                {
                    new Filter("Id", Filter.Operator.Eq, Filter.Type.Guid, jobId)
                }
            };

            var jobs = _orchestratorService.GetJobs(requestInfo);
            // Returns null when no job has the ID, which ends StartRunbook's polling; more than
            // one match throws.
            return jobs.SingleOrDefault();
        }

        protected override JobData CreateRunbookJob(Guid runbookId, IDictionary<string, string> runbookParameters, string runbookServerName)
        {
            // A missing server name or an empty parameter set is sent as a null list rather than
            // an empty one.
            var data = new NewJobData
            {
                RunbookId = runbookId.ToString("D"),
                RunbookServers = string.IsNullOrEmpty(runbookServerName) ? null : new List<string> { runbookServerName },
                Parameters = runbookParameters.Any() ? runbookParameters.Select(p => new RunbookParameterValue { Name = p.Key, Value = p.Value }).ToList() : null
            };

            var job = _orchestratorService.CreateJob(data);
            return job;
        }

        protected override void GetEventsAfterTimestamp(DateTime timestamp, out List<EventData> eventsAfterTimestamp)
        {
            eventsAfterTimestamp = new List<EventData>();

            var filterBuilder = new FilterBuilder(typeof(EventData), Request.Filters);
            var requestInfo = new RequestInfo
            {
                Filters = filterBuilder.Build()
            };

            // Ge includes events created exactly at the timestamp, so with an unchanged timestamp
            // the same events return on each poll; MonitorEvents skips those whose IDs are already
            // cached.
            requestInfo.Filters.Add(new Filter("CreationTime", Filter.Operator.Ge, Filter.Type.DateTime, timestamp));
            var events = _orchestratorService.GetEvents(requestInfo);
            eventsAfterTimestamp.AddRange(events);
        }
    }
}
