/*
 * Internal contract for building request bodies, returned as plain objects, for comment,
 * transition, worklog and paged issue-search calls.
 */
using Evmeto.Atlassian.Jira.Core.Models;

namespace Evmeto.Atlassian.Jira.Core.Internal
{
    internal interface IJsonBodyBuilder
    {
        object BuildAddComment(string comment, string visibleTo = null);

        object BuildCreateTransitionIssue(TransitionIssueRequest request);

        object BuildWorklogBody(AddOrUpdateWorklogRequest request);

        object BuildGetIssues(string jql, string nextPageToken = null, int? maxResults = null);
    }
}
