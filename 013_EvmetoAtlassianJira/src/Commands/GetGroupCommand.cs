/*
 * Cmdlet that builds one GetGroupRequest from its parameters, hands it to DomainMapper.GetGroups
 * and writes each returned group to the pipeline. Its two parameter sets exclude each other:
 * Default filters by optional group names and ids, while Application requires both an application
 * key and an access type, each limited by ValidateSet. Limit belongs to neither set, so it can be
 * used with both.
 */
using System.Collections.Generic;
using System.Management.Automation;
using Evmeto.Atlassian.Jira.Core.Models;
using Evmeto.Atlassian.Jira.Discovery;
using Evmeto.Atlassian.Jira.Internal;

namespace Evmeto.Atlassian.Jira.Commands
{
    /// <summary>
    /// Gets the given group names and ids
    /// </summary>
    [Cmdlet(VerbsCommon.Get, "JiraGroup", DefaultParameterSetName = "Default")]
    [OutputType(typeof(PSObject))]
    public class GetGroupCommand : JiraCommandBase
    {
        /// <summary>
        /// Optional group names
        /// </summary>
        [ActivityInput]
        [ValidateNotNullOrEmpty]
        [Parameter(ParameterSetName = "Default", Mandatory = false)]
        public string[] GroupName { get; set; } = System.Array.Empty<string>();

        /// <summary>
        /// Optional group ids
        /// </summary>
        [ActivityInput]
        [ValidateNotNullOrEmpty]
        [Parameter(ParameterSetName = "Default", Mandatory = false)]
        public string[] GroupId { get; set; } = System.Array.Empty<string>();

        /// <summary>
        /// Optional application key
        /// </summary>
        [ActivityInput]
        [ValidateSet("jira-servicedesk", "jira-software", "jira-product-discovery", "jira-core")]
        [Parameter(ParameterSetName = "Application", Mandatory = true)]
        public string ApplicationKey { get; set; }

        /// <summary>
        /// Optional group type
        /// </summary>
        [ActivityInput]
        [ValidateSet("site-admin", "admin", "user")]
        [Parameter(ParameterSetName = "Application", Mandatory = true)]
        public string AccessType { get; set; }

        /// <summary>
        /// The maximum number of groups returned (default, and maximum is 50)
        /// </summary>
        [ActivityInput]
        [Parameter(Mandatory = false)]
        public int Limit { get; set; } = 50;

        /// <inheritdoc />
        private protected override void DoProcessRecord(DomainMapper domainMapper)
        {
            // Limit is copied whichever set is chosen and is 50 when not supplied.
            var request = new GetGroupRequest
            {
                Limit = this.Limit
            };

            // PowerShell picks the set from the supplied parameters; when only Connection and
            // Limit are given, it falls back to Default.
            switch (ParameterSetName)
            {
                case "Application":
                    request.ApplicationKey = this.ApplicationKey;
                    request.AccessType = this.AccessType;
                    break;

                case "Default":
                    // GroupName and GroupId default to empty arrays, so omitting either adds
                    // nothing here rather than passing null to AddRange.
                    request.GroupNames.AddRange(this.GroupName);
                    request.GroupIds.AddRange(this.GroupId);
                    break;
            }

            var groups = domainMapper.GetGroups(request);
            // WriteObjects enumerates the groups so each one is emitted individually.
            WriteObjects(groups);
        }
    }
}
