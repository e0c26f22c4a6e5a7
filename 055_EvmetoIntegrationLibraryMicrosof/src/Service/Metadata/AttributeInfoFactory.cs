/*
 * Turns every attribute of one entity's metadata into an IAttributeInfo whose display name is
 * unique: the label text when it is unique, the logical name when the label is blank, and label
 * plus logical name when the label is shared within the entity or listed in ReservedNames.
 * ReservedNames must be filled before CreateList, which reads it for each attribute.
 */
using Microsoft.Xrm.Sdk.Metadata;
using System.Collections.Generic;
using System.Linq;
using Evmeto.IntegrationLibrary.Microsoft.Dynamics.Extensions;

namespace Evmeto.IntegrationLibrary.Microsoft.Dynamics.Service.Metadata
{
    public class AttributeInfoFactory
    {
        private readonly EntityMetadata _entity;

        public ICollection<string> ReservedNames { get; set; } = new List<string>();

        public AttributeInfoFactory(EntityMetadata entity)
        {
            if (entity == null)
            {
                throw new System.ArgumentNullException(nameof(entity));
            }
            _entity = entity;
        }

        private IAttributeInfo Create(AttributeMetadata attr)
        {
            return new AttributeInfo(attr, UniqueDisplayName(attr));
        }

        public IList<IAttributeInfo> CreateList()
        {
            var list = new List<IAttributeInfo>();
            // An entity without attribute metadata yields an empty list rather than null.
            if (_entity.Attributes != null)
            {
                list = _entity.Attributes.Select(Create).ToList();
            }
            return list;
        }

        private string UniqueDisplayName(AttributeMetadata attr)
        {
            var displayName = Utils.GetLabelValue(attr.DisplayName);
            if (displayName.IsNullOrEmpty())
            {
                return attr.LogicalName;
            }
            // Every attribute sharing a label gets the suffix, not just later ones: labels 'Name'
            // on name and new_name become 'Name (name)' and 'Name (new_name)'.
            return IsDuplicate(displayName) ? displayName + " (" + attr.LogicalName + ")" : displayName;
        }

        private bool IsDuplicate(string displayName)
        {
            return IsDuplicateInEntity(displayName, _entity) || IsReserved(displayName);
        }

        private bool IsReserved(string displayName)
        {
            return ReservedNames.Contains(displayName);
        }

        private static bool IsDuplicateInEntity(string displayName, EntityMetadata entity)
        {
            var count = 0;
            foreach (var attr in entity.Attributes)
            {
                if (Utils.GetLabelValue(attr.DisplayName) == displayName)
                {
                    count++;
                }
                // The attribute itself is among those counted, so a second match is needed; the
                // loop stops as soon as it is found.
                if (count > 1)
                {
                    return true;
                }
            }
            return false;
        }
    }
}
