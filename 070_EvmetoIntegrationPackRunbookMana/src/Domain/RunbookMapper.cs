/*
 * Builds a server-side OData query over Orchestrator runbooks from ServerFilter objects and wraps
 * each result in a RunbookData. With no filters the whole Runbooks set is queried. Otherwise each
 * filter with a name and value adds one Where clause, matching runbook ID, name, folder ID, folder
 * path or runbook path by equals or not-equals. Folder Path values are normalised first.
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
    /// Creates <see cref="RunbookData"/> objects.
    /// </summary>
    public class RunbookMapper : OrchestratorMapperBase<SCOService.Runbook, RunbookData>
    {
        /// <summary>
        /// Empty by default, so the constructor that takes only the context gives an unfiltered
        /// query over all runbooks.
        /// </summary>
        private readonly IEnumerable<ServerFilter> _serverFilters = new List<ServerFilter>();

        public RunbookMapper(OrchestratorContext context) : base(context) { }

        public RunbookMapper(OrchestratorContext context, IEnumerable<ServerFilter> serverFilters)
            : this(context)
        {
            // Runs after the field initializer and the chained constructor, replacing the empty
            // default.
            this._serverFilters = serverFilters;
        }

        protected override RunbookData CreateDataTransferObject(SCOService.Runbook source)
        {
            return new RunbookData(source);
        }

        protected override DataServiceQuery<SCOService.Runbook> GetQuery(OrchestratorContext context)
        {
            if (!_serverFilters.Any())
            {
                return context.Runbooks;
            }

            return BuildDataServiceQuery(context);
        }

        private DataServiceQuery<Runbook> BuildDataServiceQuery(OrchestratorContext context)
        {
            DataServiceQuery<Runbook> query = context.Runbooks;

            foreach (ServerFilter filter in _serverFilters)
            {
                // Filters lacking a name or value are ignored. The rest are combined by chained
                // Where calls, so Runbook Name = "Backup" plus a Folder ID filter keeps only
                // runbooks that meet both.
                if (!String.IsNullOrEmpty(filter.Name) && filter.Value != null)
                {
                    query = (DataServiceQuery<Runbook>)query.Where(RunbookFilter(filter));
                }
            }

            return query;
        }

        private static System.Linq.Expressions.Expression<Func<Runbook, bool>> RunbookFilter(ServerFilter filter)
        {
            // The value passes through the Folder Path normalisation below before being captured
            // in the expression.
            string filterValue = GetFilterValue(filter);

            switch (filter.Name)
            {
                case "Runbook ID":
                
                    if (filter.Op == ServerFilter.Operator.Eq)
                    {
                        return rb => rb.Id == Guid.Parse(filterValue);
                    }

                    if (filter.Op == ServerFilter.Operator.Ne)
                    {
                        return rb => rb.Id != Guid.Parse(filterValue);
                    }

                    break;

                case "Runbook Name":

                    if (filter.Op == ServerFilter.Operator.Eq)
                    {
                        return rb => rb.Name == filterValue;
                    }

                    if (filter.Op == ServerFilter.Operator.Ne)
                    {
                        return rb => rb.Name != filterValue;
                    }

                    break;

                case "Folder ID":
                    
                    if (filter.Op == ServerFilter.Operator.Eq)
                    {
                        return rb => rb.FolderId == Guid.Parse(filterValue);
                    }

                    if (filter.Op == ServerFilter.Operator.Ne)
                    {
                        return rb => rb.FolderId != Guid.Parse(filterValue);
                    }
                    break;
                    
                case "Folder Path":
                    
                    if (filter.Op == ServerFilter.Operator.Eq)
                    {
                        // Compares the path of the related Folder entity, not the runbook's own
                        // path.
                        return rb => rb.Folder.Path == filterValue;
                    }

                    if (filter.Op == ServerFilter.Operator.Ne)
                    {
                        return rb => rb.Folder.Path != filterValue;
                    }
                    
                    break;
                    
                case "Path":
                    
                    if (filter.Op == ServerFilter.Operator.Eq)
                    {
                        // Matches the runbook's own Path property.
                        return rb => rb.Path == filterValue;
                    }

                    if (filter.Op == ServerFilter.Operator.Ne)
                    {
                        return rb => rb.Path != filterValue;
                    }

                    break;
            }

            // Reached for names not handled above, or for the Default operator on any name; for
            // example, Folder Path with Default throws.
            throw new ArgumentException(String.Format("Filter {0} with operator {1} is not supported.", filter.Name, filter.Op));
        }

        private static string GetFilterValue(ServerFilter filter)
        {
            string inputValue = (string)filter.Value;

            // A lone backslash as the Folder Path value becomes an empty string, so that filter
            // compares Folder.Path with ""; other names and values pass through unchanged.
            if (filter.Name == "Folder Path" && inputValue == "\\")
            {
                return string.Empty;
            }
            
            return inputValue;
        }
    }
}
