/*
 * Presents one Dynamics attribute's SDK metadata as a flat view: nullable flags become plain
 * booleans, and option sets, lookup targets, sortability, requiredness, managed-property value
 * type and date-time behaviour are derived on each property read. Derived values are not cached;
 * every access re-reads the wrapped metadata, so collection-valued properties return a new object
 * each time. Type checks go through the AttributeType name string and Metadata.AttributeType
 * helpers before any cast to a specific metadata subclass.
 */
using Evmeto.IntegrationLibrary.Microsoft.Dynamics.Extensions;
using Microsoft.Xrm.Sdk.Metadata;
using System;
using System.Collections.Generic;
using System.Linq;

namespace Evmeto.IntegrationLibrary.Microsoft.Dynamics.Service.Metadata
{
    public class AttributeInfo : IAttributeInfo
    {
        /// <summary>
        /// SourceType codes for calculated and rollup attributes, used to decide whether
        /// sortability depends on the source-type mask.
        /// </summary>
        private const int CalculatedSourceType = 1;
        private const int RollupSourceType = 2;

        private readonly AttributeMetadata _attribute;

        /// <summary>
        /// Rejects a null attribute so every member can dereference it; displayName is stored as
        /// given, null included.
        /// </summary>
        public AttributeInfo(AttributeMetadata attribute, string displayName)
        {
            if (attribute == null)
            {
                throw new ArgumentNullException(nameof(attribute));
            }
            _attribute = attribute;
            DisplayName = displayName;
        }

        public string AttributeOf => _attribute.AttributeOf;
        /// <summary>
        /// Reads AttributeTypeName.Value, so metadata without a type name fails here and in every
        /// member that uses AttributeType.
        /// </summary>
        public string AttributeType => _attribute.AttributeTypeName.Value;
        public string DisplayName { get; }
        public string EntityLogicalName => _attribute.EntityLogicalName;
        public bool IsLogical => GetBoolValue(_attribute.IsLogical);
        public bool IsPrimaryId => GetBoolValue(_attribute.IsPrimaryId);
        public bool IsPrimaryName => GetBoolValue(_attribute.IsPrimaryName);
        public bool IsValidForCreate => GetBoolValue(_attribute.IsValidForCreate);
        public bool IsValidForRead => GetBoolValue(_attribute.IsValidForRead);
        public bool IsValidForUpdate => GetBoolValue(_attribute.IsValidForUpdate);
        public bool IsChildAttribute => !_attribute.AttributeOf.IsNullOrEmpty();
        public string LogicalName => _attribute.LogicalName;
        public OptionSetInfo OptionsSet => GetOptionSet(_attribute);
        public ICollection<string> Targets => GetLookupTargets(_attribute);

        private bool IsCalculated
        {
            get
            {
                var type = SourceType;
                // A null SourceType yields 0 from GetValueOrDefault, so attributes without a
                // source type count as neither calculated nor rollup.
                return type.GetValueOrDefault() == CalculatedSourceType && type.HasValue;
            }
        }
        
        private bool IsRollup
        {
            get
            {
                var type = SourceType;
                return type.GetValueOrDefault() == RollupSourceType && type.HasValue;
            }
        }

        private int? SourceType => _attribute.SourceType;
        private int? SourceTypeMask => GetSourceTypeMask(_attribute);

        /// <summary>
        /// Returns null unless the type name marks an option-set kind, the metadata is an
        /// EnumAttributeMetadata and its OptionSet is present.
        /// </summary>
        private static OptionSetInfo GetOptionSet(AttributeMetadata attr)
        {
            if (!IsOptionSetValueType(attr))
            {
                return null;
            }

            if (!(attr is EnumAttributeMetadata enumAttrMetadata))
            {
                return null;
            }
            if (enumAttrMetadata.OptionSet == null)
            {
                return null;
            }
            return new OptionSetInfo(enumAttrMetadata.OptionSet);
        }

        private static bool IsOptionSetValueType(AttributeMetadata attr)
        {
            return Metadata.AttributeType.IsOptionSetValueType(attr.AttributeTypeName.Value);
        }

        /// <summary>
        /// Never returns null: non-lookup types, and entity-reference types whose metadata is not
        /// LookupAttributeMetadata, get an empty list; lookups get a fresh copy of Targets.
        /// </summary>
        private static ICollection<string> GetLookupTargets(AttributeMetadata attr)
        {
            var targets = new List<string>();
            if (!Metadata.AttributeType.IsEntityRefType(attr.AttributeTypeName.Value))
            {
                return targets;
            }

            if (attr is LookupAttributeMetadata lookupMetadata)
            {
                return lookupMetadata.Targets.ToList();
            }

            return targets;
        }

        /// <summary>
        /// Matches exact runtime types only, so a subclass of one of these seven metadata types,
        /// and any other kind, yields null.
        /// </summary>
        private static int? GetSourceTypeMask(AttributeMetadata attr)
        {
            var type = attr.GetType();

            if (type == typeof(BooleanAttributeMetadata))
                return ((BooleanAttributeMetadata)attr).SourceTypeMask;
            if (type == typeof(DateTimeAttributeMetadata))
                return ((DateTimeAttributeMetadata)attr).SourceTypeMask;
            if (type == typeof(DecimalAttributeMetadata))
                return ((DecimalAttributeMetadata)attr).SourceTypeMask;
            if (type == typeof(PicklistAttributeMetadata))
                return ((PicklistAttributeMetadata)attr).SourceTypeMask;
            if (type == typeof(IntegerAttributeMetadata))
                return ((IntegerAttributeMetadata)attr).SourceTypeMask;
            if (type == typeof(MoneyAttributeMetadata))
                return ((MoneyAttributeMetadata)attr).SourceTypeMask;
            if (type == typeof(StringAttributeMetadata))
                return ((StringAttributeMetadata)attr).SourceTypeMask;
            return null;
        }

        /// <summary>
        /// Collapses missing values to false: null and false give false, only true gives true.
        /// </summary>
        private static bool GetBoolValue(bool? nullable)
        {
            return nullable != null && nullable.Value;
        }

        public override string ToString()
        {
            return LogicalName + " [" + AttributeType + "]";
        }
        
        /// <summary>
        /// Child attributes, those with AttributeOf set, are excluded even when readable.
        /// </summary>
        public bool IsRetrievable => IsValidForRead && !IsChildAttribute;

        /// <summary>
        /// Image and PartyList attributes are never sortable; attributes that are neither
        /// calculated nor rollup always are; calculated and rollup ones are sortable only when
        /// SourceTypeMaskUtils.IsSortable accepts their mask, which is null for kinds outside the
        /// seven in GetSourceTypeMask.
        /// </summary>
        public bool IsSortable
        {
            get
            {
                if (AttributeType == Metadata.AttributeType.Image)
                    return false;
                if (AttributeType == Metadata.AttributeType.PartyList)
                    return false;

                return (!IsCalculated && !IsRollup) || SourceTypeMaskUtils.IsSortable(SourceTypeMask);
            }
        }

        public bool IsRequired
        {
            get
            {
                // Only ApplicationRequired and SystemRequired count, and Owner attributes are
                // excluded even then; RequiredLevel must be set because its Value is read
                // directly.
                var level = _attribute.RequiredLevel.Value;
                return (level == AttributeRequiredLevel.ApplicationRequired ||
                        level == AttributeRequiredLevel.SystemRequired) &&
                       AttributeType != Metadata.AttributeType.Owner;
            }
        }

        public string ManagedPropertyValueType
        {
            get
            {
                // Null unless the type name says ManagedProperty and the metadata really is
                // ManagedPropertyAttributeMetadata; the value type code is then mapped back to a
                // type name.
                if (AttributeType != Metadata.AttributeType.ManagedProperty)
                {
                    return null;
                }
                if (!(_attribute is ManagedPropertyAttributeMetadata managedPropAttrMetadata))
                {
                    return null;
                }
                return Metadata.AttributeType.FromTypeCode(managedPropAttrMetadata.ValueAttributeTypeCode);
            }
        }

        public string DateTimeBehavior
        {
            get
            {
                if (AttributeType != Metadata.AttributeType.DateTime)
                {
                    return null;
                }
                if (!(_attribute is DateTimeAttributeMetadata dateAttrMetadata))
                {
                    return null;
                }
                // An explicit DateTimeBehavior wins; without it, a DateOnly format still reports
                // DateTimeBehaviorInfo.DateOnly, while no behaviour with any other format, or
                // none, gives null.
                if (dateAttrMetadata.DateTimeBehavior != null)
                {
                    return dateAttrMetadata.DateTimeBehavior.Value;
                }
                var dateFormat = dateAttrMetadata.Format;
                if (dateFormat != null && dateFormat.Value == DateTimeFormat.DateOnly)
                {
                    return DateTimeBehaviorInfo.DateOnly;
                }
                return null;
            }
        }
    }
}
