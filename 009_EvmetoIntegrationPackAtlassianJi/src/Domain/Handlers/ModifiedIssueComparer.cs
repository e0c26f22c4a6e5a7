/*
 * Decides whether two issue responses are the same issue in the same revision: they are equal only
 * when their Ids match ordinally and their Updated values also match. The static Instance is a
 * single stateless comparer.
 */
using System;
using System.Collections.Generic;
using Evmeto.IntegrationPack.Atlassian.Jira.Domain.Models;
using Evmeto.IntegrationPack.Atlassian.Jira.Extensions;

namespace Evmeto.IntegrationPack.Atlassian.Jira.Domain.Handlers
{
    public sealed class ModifiedIssueComparer : IEqualityComparer<IssueResponse>
    {
        public static readonly IEqualityComparer<IssueResponse> Instance = new ModifiedIssueComparer();

        public bool Equals(IssueResponse x, IssueResponse y)
        {
            if (ReferenceEquals(x, y))
            {
                return true;
            }

            if (x is null || y is null)
            {
                return false;
            }

            if (x.Id.Equals(y.Id, StringComparison.Ordinal))
            {
                // This is lifted nullable equality, so two missing Updated values count as equal,
                // while a missing one against a set one does not.
                return x.Updated == y.Updated;
            }

            return false;
        }

        public int GetHashCode(IssueResponse obj)
        {
            if (obj.Updated.HasValue)
            {
                new[] { obj.Id.GetHashCode(), obj.Updated.GetHashCode() }.CombineHashCodes();
            }

            return obj.Id.GetHashCode();
        }
    }
}
