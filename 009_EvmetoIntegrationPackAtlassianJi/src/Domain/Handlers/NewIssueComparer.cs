/*
 * Decides issue identity by Id alone, compared ordinally, so two responses for one issue match
 * whatever their update time. The static Instance is a single stateless comparer.
 */
using System;
using System.Collections.Generic;
using Evmeto.IntegrationPack.Atlassian.Jira.Domain.Models;

namespace Evmeto.IntegrationPack.Atlassian.Jira.Domain.Handlers
{
    public sealed class NewIssueComparer : IEqualityComparer<IssueResponse>
    {
        public static readonly IEqualityComparer<IssueResponse> Instance = new NewIssueComparer();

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

            return x.Id.Equals(y.Id, StringComparison.Ordinal);
        }

        public int GetHashCode(IssueResponse obj)
        {
            // Hashing the Id agrees with Equals, since equal issues always share an Id.
            return obj.Id.GetHashCode();
        }
    }
}
