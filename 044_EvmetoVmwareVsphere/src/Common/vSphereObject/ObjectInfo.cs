/*
 * Serves as the base for the field-definition classes: it supplies the operator sets they attach
 * to filters, the Field factory, and a sort that orders a list by label using invariant-culture
 * comparison.
 */
using System;
using System.Collections.Generic;
using Evmeto.IntegrationModule.Discovery;

namespace Evmeto.Vmware.Vsphere.Common.vSphereObject
{
    internal class ObjectInfo
    {
        internal class FieldLabelComparer : IComparer<FieldInfo>
        {
            public int Compare(FieldInfo x, FieldInfo y)
            {
                // StringComparer ranks null below any text, so a null entry or label sorts first
                // instead of throwing.
                return StringComparer.InvariantCulture.Compare(x?.Label, y?.Label);
            }
        }

        protected static FilterOperator BoolOperators = FilterOperator.EqualTo | FilterOperator.NotEqualTo;
        protected static FilterOperator IdOperators = FilterOperator.EqualTo | FilterOperator.NotEqualTo;
        protected static FilterOperator NumberOperators = FilterOperator.EqualTo | FilterOperator.NotEqualTo;
        /// <summary>
        /// The bool, ID and number sets hold the same two equality operators; only strings also get
        /// contains and like tests with their negations.
        /// </summary>
        protected static FilterOperator StringOperators = FilterOperator.Contains | FilterOperator.EqualTo | FilterOperator.Like | FilterOperator.DoesNotContain | FilterOperator.NotEqualTo | FilterOperator.NotLike;

        protected static FieldInfo Field(string name)
        {
            return FieldInfo.Create(name);
        }

        protected static IEnumerable<FieldInfo> Sort(List<FieldInfo> fields)
        {
            // List.Sort works in place and is not stable, so entries that share a label may come
            // out in either order. The same list instance is returned.
            fields.Sort(new FieldLabelComparer());
            return fields;
        }
    }
}
