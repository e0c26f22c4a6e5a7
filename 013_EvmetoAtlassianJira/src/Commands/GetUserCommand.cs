using System;
using System.Collections.Generic;
using System.Management.Automation;
using Evmeto.Atlassian.Jira.Discovery;
using Evmeto.Atlassian.Jira.Internal;

namespace Evmeto.Atlassian.Jira.Commands
{
    /// <summary>
    /// Gets users by account id or the users assignable to projects
    /// </summary>
    [Cmdlet(VerbsCommon.Get, "JiraUser", DefaultParameterSetName = "AccountId")]
    [OutputType(typeof(PSObject))]
    public class GetUserCommand : JiraCommandBase
    {
        /// <summary>
        /// AccountIds to get
        /// </summary>
        [ActivityInput]
        [Parameter(ParameterSetName = "AccountId", Mandatory = true, ValueFromPipeline = true)]
        public string[] AccountId { get; set; }

        /// <summary>
        /// Project keys to get users assignable to
        /// </summary>
        [ActivityInput("Project")]
        [ValidateNotNullOrEmpty]
        [Parameter(ParameterSetName = "ProjectKey", Mandatory = true)]
        public string[] ProjectKey { get; set; }

        /// <summary>
        /// Optional maximum number of results to return for a Projects query. Defaults to 100.
        /// </summary>
        [ActivityInput]
        [Parameter(ParameterSetName = "ProjectKey", Mandatory = false)]
        [Parameter(ParameterSetName = "AccountId", Mandatory = false)]
        public int? Limit { get; set; } = 100;

        /// <inheritdoc />
        private protected override void DoProcessRecord(DomainMapper domainMapper)
        {
            var users = GetUsers();
            WriteObjects(users);

            // A local function that returns a sequence for WriteObjects, which enumerates it one
            // item at a time.
            IEnumerable<PSObject> GetUsers()
            {
                switch (this.ParameterSetName)
                {
                    case "AccountId":
                        return domainMapper.GetUsersByAccountId(AccountId);

                    case "ProjectKey":
                        // Limit is nullable and can be bound as null, so it falls back to the same
                        // default of 100 as the property initializer.
                        return domainMapper.GetUsersAssignableToProjects(this.ProjectKey, this.Limit ?? 100);

                    // Unreachable with the two declared parameter sets. It would yield no output
                    // rather than throw.
                    default:
                        return Array.Empty<PSObject>();
                }
            }
        }
    }
}
