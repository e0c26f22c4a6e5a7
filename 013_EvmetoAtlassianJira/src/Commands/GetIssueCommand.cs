#nullable enable
using System.Collections.Generic;
using System.Linq;
using System.Management.Automation;
using Evmeto.Atlassian.Jira.Discovery;
using Evmeto.Atlassian.Jira.Internal;
using Evmeto.IntegrationModule.Common;

namespace Evmeto.Atlassian.Jira.Commands
{
    /// <summary>
    /// Gets the specified issue for issue id or uri
    /// </summary>
    [Cmdlet(VerbsCommon.Get, "JiraIssue", DefaultParameterSetName = "Filters")]
    [OutputType(typeof(PSObject))]
    public class GetIssueCommand : JiraCommandBase
    {
        /// <summary>
        /// IssueKeys to get (if this parameter is supplied by the pipeline, you may pipe Issue objects directly into Get-JiraIssue)
        /// </summary>
        [ActivityInput]
        [ValidateNotNullOrEmpty]
        [Parameter(ParameterSetName = "IssueKey", Mandatory = true, ValueFromPipeline = true)]
        public string[]? IssueKey { get; set; }

        /// <summary>
        /// The query to execute to retrieve issues 
        /// </summary>
        [ActivityInput]
        [ValidateNotNullOrEmpty]
        [Parameter(ParameterSetName = "Query", Mandatory = true)]
        public string Query { get; set; } = string.Empty;

        /// <summary>
        /// The maximum number of issues returned in the filter query or JQL query. Limit is only applicable for query issues.
        /// </summary>
        [ActivityInput]
        [Parameter(ParameterSetName = "Query", Mandatory = false)]
        [Parameter(ParameterSetName = "Filters", Mandatory = false)]
        public int Limit { get; set; } = 1000;

        /// <summary>
        /// Filter expression used to find object to detect(instead of providing concrete values)
        /// </summary>
        [ActivityInput(UseFilterExpression = true)]
        [Parameter(ParameterSetName = "Filters", Mandatory = true)]
        public PSObject[]? Filters { get; set; }

        /// <summary>
        /// Whether results should be in Ascending. This applies to both the Query and Filters parameter set.
        /// </summary>
        [ActivityInput]
        [Parameter(ParameterSetName = "Query", Mandatory = false)]
        [Parameter(ParameterSetName = "Filters", Mandatory = false)]
        public SwitchParameter Ascending { get; set; }

        /// <inheritdoc />
        private protected override void DoProcessRecord(DomainMapper domainMapper)
        {
            // ToList runs the whole query, including any thrown UnboundedQueryException, before
            // anything is written. Either all issues are output or none are.
            var issues = GetIssues(domainMapper).ToList();
            WriteObject(issues, true);
        }

        private protected IEnumerable<PSObject> GetIssues(DomainMapper domainMapper)
        {
            switch (ParameterSetName)
            {
                case "IssueKey":
                    // Only this set binds IssueKey from the pipeline, and it is mandatory here, so
                    // IssueKey is not null at this point.
                    return domainMapper.GetIssuesById(IssueKey);

                case "Query":
                    return domainMapper.GetIssues(Query, Limit);
            }

            // The Filters set is the default and falls through to here. An empty Filters array
            // gives no bounded query and leads to the exception below.
            if (Filters is not null && Filters.Any())
            {
                var filterParser = new FilterDescriptorParser();
                var filters = filterParser
                    .ParseFilters(Filters)
                    .ToArray();

                // Only this path uses Ascending, although the switch can also be bound in the
                // Query set. Limit defaults to 1000.
                return domainMapper.GetIssues(filters, Limit, Ascending);
            }

            throw new UnboundedQueryException("You must specify at least one filter criteria");
        }
    }
}
