/*
 * Supplies the shared building blocks for static field catalogs. Subclasses create each FieldInfo
 * with Field, give filterable fields one of the two operator sets, and pass the finished list
 * through Sort. Sort orders the list in place by Label and returns that same list.
 */
using System;
using System.Collections.Generic;
using Evmeto.Azure.Infrastructure.Integration.Data;

namespace Evmeto.Azure.Infrastructure.Common.AzureObject
{
    public abstract class AzureObjectInfo
    {
        protected static FieldInfo Field(string name)
        {
            return FieldInfo.Create(name);
        }

        protected static Filter.Operator EqualityOperators = Filter.Operator.EqualTo | Filter.Operator.NotEqualTo;
        /// <summary>
        /// StringOperators holds every bit of EqualityOperators plus StartsWith, so a field given
        /// it accepts three operators.
        /// </summary>
        protected static Filter.Operator StringOperators = EqualityOperators | Filter.Operator.StartsWith;

        protected static IEnumerable<FieldInfo> Sort(List<FieldInfo> fields)
        {
            fields.Sort(new FieldLabelComparer());
            return fields;
        }

        internal class FieldLabelComparer : IComparer<FieldInfo>
        {
            public int Compare(FieldInfo x, FieldInfo y)
            {
                // The ?. lets a null entry compare as a null label instead of throwing;
                // StringComparer places null before any string.
                return StringComparer.InvariantCulture.Compare(x?.Label, y?.Label);
            }
        }
    }
}
