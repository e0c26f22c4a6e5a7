using System;
using System.Collections.Generic;
using Evmeto.AutomationPortal.Core.Data;

namespace Evmeto.AutomationPortal.Internal
{
    /// <summary>
    /// Tells whether a monitor has already seen a request: the same request created (or updated)
    /// at the same time.
    /// </summary>
    public static class RequestComparers
    {
        public static readonly IEqualityComparer<AutomationRequest> ByCreatedDate = new Comparer(x => x.Created);

        public static readonly IEqualityComparer<AutomationRequest> ByUpdatedDate = new Comparer(x => x.Updated);

        private sealed class Comparer : IEqualityComparer<AutomationRequest>
        {
            private readonly Func<AutomationRequest, DateTimeOffset?> _date;

            public Comparer(Func<AutomationRequest, DateTimeOffset?> date) => _date = date;

            public bool Equals(AutomationRequest x, AutomationRequest y) =>
                ReferenceEquals(x, y) || x != null && y != null && x.Id == y.Id && _date(x) == _date(y);

            public int GetHashCode(AutomationRequest obj) => obj.Id;
        }
    }
}
