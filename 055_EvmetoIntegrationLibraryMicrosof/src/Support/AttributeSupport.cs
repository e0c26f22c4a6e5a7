/*
 * Decides whether a metadata attribute can be used to create, update, filter, output or order by
 * in Dynamics operations. Each check needs both the attribute's own capability flag and its type
 * appearing in a per-operation list of type names. The checks read those lists through virtual
 * properties, so a subclass can widen or narrow the types while keeping the flag logic. The lists
 * are static and shared, so a change made through a returned list reaches every instance.
 */
using System;
using System.Collections.Generic;
using Evmeto.IntegrationLibrary.Microsoft.Dynamics.Service.Metadata;

namespace Evmeto.IntegrationLibrary.Microsoft.Dynamics.Support
{
    public class AttributeSupport : IAttributeSupport
    {
        /// <summary>
        /// Shared default instance; the protected constructor leaves subclasses as the only other
        /// way to get one.
        /// </summary>
        public static AttributeSupport Instance { get; } = new AttributeSupport();

        protected AttributeSupport()
        {
        }

        /// <summary>
        /// Type names allowed for create; the update and filter lists hold these same eighteen
        /// entries.
        /// </summary>
        private static readonly IList<string> CreateFieldTypesList = new List<string>()
        {
            AttributeType.Boolean,
            AttributeType.BigInt,
            AttributeType.Customer,
            AttributeType.DateTime,
            AttributeType.Decimal,
            AttributeType.Double,
            AttributeType.EntityName,
            AttributeType.Integer,
            AttributeType.Lookup,
            AttributeType.ManagedProperty,
            AttributeType.Memo,
            AttributeType.Money,
            AttributeType.Owner,
            AttributeType.Picklist,
            AttributeType.State,
            AttributeType.Status,
            AttributeType.String,
            AttributeType.Uniqueidentifier,
        };

        private static readonly IList<string> UpdateFieldTypesList = new List<string>()
        {
            AttributeType.Boolean,
            AttributeType.BigInt,
            AttributeType.Customer,
            AttributeType.DateTime,
            AttributeType.Decimal,
            AttributeType.Double,
            AttributeType.EntityName,
            AttributeType.Integer,
            AttributeType.Lookup,
            AttributeType.ManagedProperty,
            AttributeType.Memo,
            AttributeType.Money,
            AttributeType.Owner,
            AttributeType.Picklist,
            AttributeType.State,
            AttributeType.Status,
            AttributeType.String,
            AttributeType.Uniqueidentifier,
        };

        private static readonly IList<string> FilterFieldTypesList = new List<string>()
        {
            AttributeType.Boolean,
            AttributeType.BigInt,
            AttributeType.Customer,
            AttributeType.DateTime,
            AttributeType.Decimal,
            AttributeType.Double,
            AttributeType.EntityName,
            AttributeType.Integer,
            AttributeType.Lookup,
            AttributeType.ManagedProperty,
            AttributeType.Memo,
            AttributeType.Money,
            AttributeType.Owner,
            AttributeType.Picklist,
            AttributeType.State,
            AttributeType.Status,
            AttributeType.String,
            AttributeType.Uniqueidentifier,
        };

        /// <summary>
        /// Output list: the create list plus CalendarRules and PartyList, so those types can be
        /// read back but not written or filtered on.
        /// </summary>
        private static readonly IList<string> OutputFieldTypesList = new List<string>()
        {
            AttributeType.Boolean,
            AttributeType.BigInt,
            AttributeType.CalendarRules,
            AttributeType.Customer,
            AttributeType.DateTime,
            AttributeType.Decimal,
            AttributeType.Double,
            AttributeType.EntityName,
            AttributeType.Integer,
            AttributeType.Lookup,
            AttributeType.ManagedProperty,
            AttributeType.Memo,
            AttributeType.Money,
            AttributeType.Owner,
            AttributeType.PartyList,
            AttributeType.Picklist,
            AttributeType.State,
            AttributeType.Status,
            AttributeType.String,
            AttributeType.Uniqueidentifier,
        };

        /// <summary>
        /// Child attributes and the primary id are excluded even when the service marks them valid
        /// for create.
        /// </summary>
        public bool IsSupportedForCreate(IAttributeInfo attr)
        {
            return attr.IsValidForCreate &&
                   !attr.IsChildAttribute &&
                   !attr.IsPrimaryId &&
                   CreateFieldTypes.Contains(attr.AttributeType);
        }

        /// <summary>
        /// Same exclusions as create, but gated on the update flag and the update type list.
        /// </summary>
        public bool IsSupportedForUpdate(IAttributeInfo attr)
        {
            return attr.IsValidForUpdate &&
                   !attr.IsChildAttribute &&
                   !attr.IsPrimaryId &&
                   UpdateFieldTypes.Contains(attr.AttributeType);
        }

        /// <summary>
        /// Filtering needs the read flag and the type only; child and primary-id attributes are
        /// allowed here.
        /// </summary>
        public bool IsSupportedForFilter(IAttributeInfo attr)
        {
            return attr.IsValidForRead &&
                   FilterFieldTypes.Contains(attr.AttributeType);
        }

        /// <summary>
        /// Uses the retrievable flag, so a PartyList attribute that is retrievable passes here but
        /// fails every write check.
        /// </summary>
        public bool IsSupportedForOutput(IAttributeInfo attr)
        {
            return attr.IsRetrievable &&
                   OutputFieldTypes.Contains(attr.AttributeType);
        }

        /// <summary>
        /// Sorting is checked against the sortable flag and the sortable type list.
        /// </summary>
        public bool IsSupportedForOrderBy(IAttributeInfo attr)
        {
            return attr.IsSortable &&
                   SortableFieldTypes.Contains(attr.AttributeType);
        }

        /// <summary>
        /// Overriding these properties changes the type checks used by the IsSupportedFor methods
        /// above.
        /// </summary>
        public virtual IList<string> CreateFieldTypes => CreateFieldTypesList;
        public virtual IList<string> UpdateFieldTypes => UpdateFieldTypesList;
        public virtual IList<string> FilterFieldTypes => FilterFieldTypesList;
        public virtual IList<string> OutputFieldTypes => OutputFieldTypesList;
        /// <summary>
        /// Returns the output backing list directly, so a PartyList attribute marked sortable
        /// passes the order-by check, and overriding OutputFieldTypes alone leaves sorting on the
        /// base list.
        /// </summary>
        public virtual IList<string> SortableFieldTypes => OutputFieldTypesList;
    }
}
