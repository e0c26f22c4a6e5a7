/*
 * Carries out runbook-management operations against an Orchestrator OData context: listing events,
 * jobs and runbooks; cancelling a job; starting a runbook job with parameter XML; and reading
 * events newer than a timestamp. The list operations turn the activity's filter values into
 * ServerFilter lists. A mapper runs the filtered query, and the response publishes the results.
 * Writes follow one pattern: change or add an entity on the shared _orchestrator context, then
 * call SaveChanges. Event reads follow server paging through continuation tokens until none is
 * returned.
 */
using System;
using System.Collections.Generic;
using System.Data.Services.Client;
using System.Linq;
using Evmeto.IntegrationPack.RunbookManagement.Data;
using Evmeto.IntegrationPack.RunbookManagement.SCOService;
using Evmeto.IntegrationPack.RunbookManagement.Service;
using Microsoft.SystemCenter.Orchestrator.Integration;

namespace Evmeto.IntegrationPack.RunbookManagement.Domain.Context
{
    /// <summary>
    /// Implementation of <see cref="ExecutionContext"/> using Orchestrator Web Service REST API 2010-03-31;
    /// suitable for SCO 2012 sp1 or later that have not been upgraded to SCO 2016+.
    /// </summary>
    public class ExecutionContextLegacyApi : ExecutionContext
    {
        /// <summary>
        /// Shared context for every read and write here; tracked changes are sent only when
        /// SaveChanges is called on it.
        /// </summary>
        private readonly OrchestratorContext _orchestrator;

        public ExecutionContextLegacyApi(IActivityRequest request, IActivityResponse response, OrchestratorContext orchestrator) : base(request, response)
        {
            _orchestrator = orchestrator;
        }

        public override int GetEvents()
        {
            // Builds filters from the activity's filter values and lets the mapper run the server
            // query. It then publishes the results through the response's filtering step and
            // returns PublishRange's int result.
            IEnumerable<ServerFilter> filters = BuildEventFilters();
            var mapper = new EventMapper(_orchestrator, filters);
            var events = mapper.FindItems();
            return Response.WithFiltering().PublishRange(events);
        }

        private IEnumerable<ServerFilter> BuildEventFilters()
        {
            var filters = new List<ServerFilter>();
            // Each name is added at most once, and only when its relation is equals or not-equals
            // and its value is non-empty.
            AddFilter("Event ID", filters);
            AddFilter("Event Type", filters);
            AddFilter("Summary", filters);
            return filters;
        }

        public override int GetJobs()
        {
            IEnumerable<ServerFilter> filters = BuildJobFilters();
            var mapper = new JobMapper(_orchestrator, filters);
            var jobs = mapper.FindItems();
            return Response.WithFiltering().PublishRange(jobs);
        }

        private IEnumerable<ServerFilter> BuildJobFilters()
        {
            var filters = new List<ServerFilter>();
            AddFilter("Job ID", filters);
            AddFilter("Runbook ID", filters);
            AddFilter("Status", filters);
            return filters;
        }

        public override int GetRunbooks()
        {
            IEnumerable<ServerFilter> filters = BuildRunbookFilters();
            var mapper = new RunbookMapper(_orchestrator, filters);
            var runbooks = mapper.FindItems();
            return Response.WithFiltering().PublishRange(runbooks);
        }

        private IEnumerable<ServerFilter> BuildRunbookFilters()
        {
            var filters = new List<ServerFilter>();

            // this is a hack to treat the 'Path' and 'Folder Path' input values as filters, until better
            // interop with UI form values is possible
            AddInputFilter("Path", filters);
            AddInputFilter("Folder Path", filters);
            // The input filters were added just before, so when a Path or Folder Path input is
            // set, the duplicate check drops the filter value of that name. For example, input
            // Path "A" plus filter Path "B" leaves one filter, Path equal to "A".
            AddFilter("Path", filters);
            AddFilter("Folder Path", filters);
            AddFilter("Folder ID", filters);
            AddFilter("Runbook ID", filters);
            AddFilter("Runbook Name", filters);

            return filters;
        }

        private void AddInputFilter(string inputName, ICollection<ServerFilter> filters)
        {
            // A filter of this name already exists, so the first one added wins; the comparison is
            // ordinal, so case must match exactly.
            if (filters.Any(f => f.Name.Equals(inputName, StringComparison.Ordinal)))
            {
                return;
            }

            string value = GetInputValue(inputName).AsString();

            if (!String.IsNullOrEmpty(value))
            {
                // Filters derived from inputs are always equality tests.
                filters.Add(new ServerFilter { Name = inputName, Op = ServerFilter.Operator.Eq, Value = value, });
            }
        }

        private void AddFilter(string filterName, ICollection<ServerFilter> filters)
        {
            if (filters.Any(f => f.Name.Equals(filterName, StringComparison.Ordinal)))
            {
                return;
            }

            string value = GetFilterValue(filterName).AsString();
            Relation relation = GetFilterRelation(filterName);

            // Relations with neither the equals bit nor the not-equals bit are dropped, since only
            // these two have a server operator.
            if ((relation & (Relation.EqualTo | Relation.NotEqualTo)) == 0)
            {
                return;
            }

            if (!String.IsNullOrEmpty(value))
            {
                // The relation's numeric value is cast straight to ServerFilter.Operator, so
                // EqualTo and NotEqualTo must share values with Eq and Ne.
                filters.Add(new ServerFilter { Name = filterName, Op = (ServerFilter.Operator)relation, Value = value });
            }
        }

        public override void StopRunbook()
        {
            // Fails early when no job ID is given, before the GUID parse below.
            VerifyThat("Job ID").IsNotNullOrEmpty();

            Guid jobId = GetInputValue("Job ID").AsGuid();
            Job job = _orchestrator.Jobs
                                         .Where(j => j.Id == jobId)
                                         .FirstOrDefault();

            if (job == null)
            {
                throw new ApplicationException("Could not find job.");
            }

            // Cancelling is expressed as a status change on the entity; UpdateObject marks it
            // modified so that SaveChanges sends the update.
            job.Status = "Canceled";
            _orchestrator.UpdateObject(job);
            _orchestrator.SaveChanges();
        }

        protected override JobData GetJob(Guid jobId)
        {
            // There is no not-found check here: SingleOrDefault's result, possibly null, goes
            // straight into JobData, and more than one match throws.
            return new JobData(_orchestrator.Jobs.Where(x => x.Id == jobId).SingleOrDefault());
        }

        protected override RunbookServerData GetRunbookServer(Guid id)
        {
            // SingleOrDefault throws if more than one server matches; when none is found, the
            // factory's not-found exception is thrown.
            var runbookServer = _orchestrator.RunbookServers
                .Where(x => x.Id == id)
                .SingleOrDefault();

            if (runbookServer == null)
            {
                throw ExceptionFactory.RunbookServerNotFound(id);
            }

            return new RunbookServerData(runbookServer);
        }

        protected override IEnumerable<RunbookInstanceData> GetRunbookInstances(Guid jobId)
        {
            // Deferred query: it runs only when the caller enumerates the result.
            return _orchestrator.RunbookInstances
                .Where(x => x.JobId == jobId)
                .Select(i => new RunbookInstanceData(i));
        }

        protected override IEnumerable<RunbookInstanceParameterData> GetRunbookInstanceParameters(Guid runbookInstanceId)
        {
            return _orchestrator.RunbookInstanceParameters
                    .Where(x => x.RunbookInstanceId == runbookInstanceId)
                    .Select(p => new RunbookInstanceParameterData(p));
        }

        protected override JobData CreateRunbookJob(Guid runbookId, IDictionary<string, string> runbookParameters, string runbookServerName)
        {
            // Empty when no values were passed or the runbook has no input parameters.
            string xml = BuildParameterXml(runbookId, runbookParameters);
            
            var newJob = new Job
            {
                RunbookId = runbookId,
                Parameters = xml,
            };

            if (!String.IsNullOrEmpty(runbookServerName))
            {
                // should be runbook server name, not ID
                newJob.RunbookServers = runbookServerName;
            }

            // AddToJobs only starts tracking the new entity; SaveChanges posts it to the service.
            _orchestrator.AddToJobs(newJob);
            _orchestrator.SaveChanges();

            return new JobData(newJob);
        }

        private string BuildParameterXml(Guid runbookId, IDictionary<string, string> parameterValues)
        {
            // When no values are supplied, no XML is built, even if the runbook declares inputs.
            if (!parameterValues.Any())
            {
                return string.Empty;
            }

            var parameters = GetRunbookParameters(runbookId).ToList();

            if (!parameters.Any())
            {
                return string.Empty;
            }

            // ref: https://msdn.microsoft.com/en-gb/library/dn158302%28v=sc.12%29.aspx
            var xml = new System.Text.StringBuilder("<Data>");

            // Every input parameter of the runbook needs a supplied value, matched by exact name,
            // or an exception is thrown; supplied names the runbook lacks are ignored.
            foreach (var p in parameters)
            {
                string parameterValue;
                if (parameterValues.TryGetValue(p.Name, out parameterValue))
                {
                    // The ID is written as a braced GUID and the value is XML-escaped, so a value
                    // of a<b is written as a&lt;b.
                    xml.AppendFormat(System.Globalization.CultureInfo.InvariantCulture, "<Parameter><ID>{0}</ID><Value>{1}</Value></Parameter>", new Guid(p.RunbookParameterId).ToString("B"), System.Security.SecurityElement.Escape(parameterValue));
                }
                else
                {
                    throw ExceptionFactory.MissingRunbookParameterException(p.Name);
                }
            }
            xml.Append("</Data>");

            return xml.ToString();
        }

        private IEnumerable<RunbookParameterData> GetRunbookParameters(Guid runbookId)
        {
            return _orchestrator.RunbookParameters
                 .Where(x => x.RunbookId == runbookId && x.Direction == "In")
                 .Select(p => new RunbookParameterData(p));
        }

        protected override void GetEventsAfterTimestamp(DateTime timestamp, out List<EventData> eventsAfterTimestamp)
        {
            eventsAfterTimestamp = new List<EventData>();

            DataServiceQueryContinuation<Event> tokenEvent = null;
            // The timestamp is converted to UTC before the comparison; this first execution
            // returns the first page of results.
            var eventReturn = (_orchestrator.Events.Where(evt => evt.CreationTime >= timestamp.ToUniversalTime()) as DataServiceQuery<Event>).Execute() as QueryOperationResponse<Event>;

            do
            {
                if (tokenEvent != null)
                {
                    // Each later page is fetched with the continuation token taken from the
                    // previous page.
                    eventReturn = _orchestrator.Execute<Event>(tokenEvent);
                }

                eventsAfterTimestamp.AddRange(from evt in eventReturn select new EventData(evt));
                // A null continuation means the last page has been read, which ends the loop.
                tokenEvent = eventReturn.GetContinuation();
            }
            while (tokenEvent != null);
        }
    }
}
