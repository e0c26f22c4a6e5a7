/*
 * Holds a project from create metadata together with the issue types it offers, each carrying its
 * own field descriptions.
 */
using System.Collections.Generic;

namespace Evmeto.IntegrationLibrary.Atlassian.Jira.Data
{
    public class Project
    {
        public string Expand { get; set; }
        public string Self { get; set; }
        public string Id { get; set; }
        public string Key { get; set; }
        public string Name { get; set; }
        public List<IssueType> IssueTypes { get; set; }
    }
}
