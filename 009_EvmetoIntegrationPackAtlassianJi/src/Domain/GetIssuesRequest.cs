/*
 * Holds an issue search's JQL query, optional page size, start offset or page token, and the ids
 * of the fields to return.
 */
using System.Collections.Generic;
using System.Linq;
using Evmeto.IntegrationPack.Atlassian.Jira.Domain.Models;

namespace Evmeto.IntegrationPack.Atlassian.Jira.Domain
{
    public sealed class GetIssuesRequest
    {
        public string Jql { get; set; }

        public int? MaxResults { get; set; }

        public string NextPageToken { get; set; }

        /// <summary>
        /// Appends each field's Id in order and keeps duplicates; Fields exposes this same list.
        /// </summary>
        public void AddFields(IEnumerable<IssueField> fields) => _fields.AddRange(fields.Select(x => x.Id));

        public IList<string> Fields => _fields;

        private readonly List<string> _fields = new List<string>();

        public int? StartAt { get; set; }
    }
}
