/*
 * Builds a server-side OData query over Orchestrator jobs from a list of ServerFilter objects and
 * wraps each result in a JobData. GetQuery supplies the query and CreateDataTransferObject
 * converts each Job. Each supported filter name and operator becomes one Where expression on the
 * DataServiceQuery. FindItems, inherited from the base, yields the converted items; GetJob uses
 * it.
 */
using System;
using System.Collections.Generic;
using System.Data.Services.Client;
using System.Linq;
using Evmeto.IntegrationPack.RunbookManagement.Data;
using Evmeto.IntegrationPack.RunbookManagement.SCOService;

namespace Evmeto.IntegrationPack.RunbookManagement.Domain
{
    /// <summary>
    /// Creates <see cref="JobData"/> objects.
    /// </summary>
    public class JobMapper : OrchestratorMapperBase<SCOService.Job, JobData>
    {
        /// <summary>
        /// Filters combined into the query; an empty sequence means all jobs are returned.
        /// </summary>
        private readonly IEnumerable<ServerFilter> _serverFilters;

        public JobMapper(OrchestratorContext context, IEnumerable<ServerFilter> serverFilters) : base(context) 
        { 
            _serverFilters = serverFilters;
        }

        public JobData GetJob(Guid jobId)
        {
            // Loads the jobs through FindItems and matches on the client; a JobId that isn't a
            // GUID makes new Guid throw.
            return FindItems().FirstOrDefault(x => new Guid(x.JobId) == jobId);
        }

        protected override JobData CreateDataTransferObject(SCOService.Job source)
        {
            return new JobData(source);
        }

        protected override DataServiceQuery<SCOService.Job> GetQuery(OrchestratorContext context)
        {
            if (!_serverFilters.Any())
            {
                return context.Jobs;
            }

            return BuildDataServiceQuery(context);
        }

        private DataServiceQuery<Job> BuildDataServiceQuery(OrchestratorContext context)
        {
            DataServiceQuery<Job> query = context.Jobs;

            foreach (ServerFilter filter in _serverFilters)
            {
                // Filters with no name or a null value are skipped. Each remaining filter adds a
                // Where, and the chained conditions must all hold.
                if (!String.IsNullOrEmpty(filter.Name) && filter.Value != null)
                {
                    // The cast is needed because Where returns IQueryable; on a DataServiceQuery
                    // it yields another DataServiceQuery.
                    query = (DataServiceQuery<Job>)query.Where(JobFilter(filter));
                }
            }

            return query;
        }

        private static System.Linq.Expressions.Expression<Func<Job, bool>> JobFilter(ServerFilter filter)
        {
            // The value is cast to string, so a non-string value throws InvalidCastException.
            string filterValue = GetFilterValue(filter);

            switch (filter.Name)
            {
                case "Job ID":

                    if (filter.Op == ServerFilter.Operator.Eq)
                    {
                        return job => job.Id == Guid.Parse(filterValue);
                    }

                    if (filter.Op == ServerFilter.Operator.Ne)
                    {
                        return job => job.Id != Guid.Parse(filterValue);
                    }

                    break;

                case "Runbook ID":
                
                    if (filter.Op == ServerFilter.Operator.Eq)
                    {
                        return job => job.RunbookId == Guid.Parse(filterValue);
                    }

                    if (filter.Op == ServerFilter.Operator.Ne)
                    {
                        return job => job.RunbookId != Guid.Parse(filterValue);
                    }

                    break;
                    
                case "Status":

                    if (filter.Op == ServerFilter.Operator.Eq)
                    {
                        return job => job.Status == filterValue;
                    }

                    if (filter.Op == ServerFilter.Operator.Ne)
                    {
                        return job => job.Status != filterValue;
                    }

                    break;
            }

            // Unknown names, and the Default operator on any name, end here; for example, Status
            // with Default throws.
            throw new ArgumentException(String.Format("Filter {0} with operator {1} is not supported.", filter.Name, filter.Op));
        }

        private static string GetFilterValue(ServerFilter filter)
        {
            return (string)filter.Value;
        }
    }
}
