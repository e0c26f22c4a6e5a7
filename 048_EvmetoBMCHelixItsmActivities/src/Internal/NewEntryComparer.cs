/*
 * Treats two Helix entries as equal whenever their entry IDs match ordinally, ignoring every other
 * value. As a result, an entry already in the cache stays excluded even after it changes.
 */
using System;
using System.Collections.Generic;

namespace Evmeto.BMC.Helix.Itsm.Activities.Internal
{
    public sealed class NewEntryComparer : IEqualityComparer<HelixEntry>
    {
        public static readonly IEqualityComparer<HelixEntry> Instance = new NewEntryComparer();

        public bool Equals(HelixEntry x, HelixEntry y)
        {
            if (ReferenceEquals(x, y))
            {
                return true;
            }

            if (x == null
                || y == null)
            {
                return false;
            }

            return string.Equals(x.EntryId, y.EntryId, StringComparison.Ordinal);
        }

        public int GetHashCode(HelixEntry obj)
        {
            return obj.EntryId.GetHashCode();
        }
    }
}
