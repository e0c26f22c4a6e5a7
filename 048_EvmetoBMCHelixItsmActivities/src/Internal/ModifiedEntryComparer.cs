/*
 * Treats two Helix entries as equal only when their entry IDs match ordinally and their modified
 * dates are equal, so a modified entry no longer matches its earlier copy. GetHashCode combines
 * the same two values, so entries that compare equal also hash alike, as Except requires.
 */
using System;
using System.Collections.Generic;

namespace Evmeto.BMC.Helix.Itsm.Activities.Internal
{
    public sealed class ModifiedEntryComparer : IEqualityComparer<HelixEntry>
    {
        public static readonly IEqualityComparer<HelixEntry> Instance = new ModifiedEntryComparer();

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

            return x.EntryId.Equals(y.EntryId, StringComparison.Ordinal)
                && x.ModifiedDate == y.ModifiedDate;
        }

        public int GetHashCode(HelixEntry obj)
        {
            return new[]
            {
                obj.EntryId.GetHashCode(),
                obj.ModifiedDate.GetHashCode()
            }.CombineHashCodes();
        }
    }
}
