/*
 * Wraps create metadata as a list of projects, each with its issue types and their fields.
 */
using System.Collections.Generic;

namespace Evmeto.IntegrationLibrary.Atlassian.Jira.Data
{
    public class CreateMeta
    {
        public List<Project> Projects { get; set; }
    }
}
