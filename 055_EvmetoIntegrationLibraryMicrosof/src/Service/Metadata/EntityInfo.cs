/*
 * Wraps SDK entity metadata behind IEntityInfo, computing a display name once at construction and
 * building attribute descriptions lazily through AttributeInfoFactory, which receives the reserved
 * attribute names. Lookups by logical name or display name scan the cached list. The Get variants
 * throw DynamicsServiceException when nothing matches, while FindAttr returns null.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Microsoft.Xrm.Sdk.Metadata;

namespace Evmeto.IntegrationLibrary.Microsoft.Dynamics.Service.Metadata
{
	public class EntityInfo
		: IEntityInfo
	{
		private readonly EntityMetadata _entity;
		private readonly AttributeInfoFactory _attributeFactory;
		/// <summary>
		/// This stays null until Attributes is first read, then holds the factory's list for the
		/// lifetime of this object.
		/// </summary>
		private IList<IAttributeInfo> _attributes;

		public EntityInfo(EntityMetadata entity, ICollection<string> reservedAttrNames)
		{
			if (entity == null)
			{
				throw new ArgumentNullException("entity");
			}
			_entity = entity;
			DisplayName = UniqueDisplayName(entity);
			_attributeFactory = new AttributeInfoFactory(entity) {ReservedNames = reservedAttrNames};
		}

		private static string UniqueDisplayName(EntityMetadata entity)
		{
			return Utils.FormatEntityDisplayName(Utils.GetLabelValue(entity.DisplayName), entity.LogicalName);
		}

		public string DisplayName { get; }
		public string LogicalName => _entity.LogicalName;
		public Guid? MetadataId => _entity.MetadataId;
		public string PrimaryIdAttrLogicalName => _entity.PrimaryIdAttribute;
		public string PrimaryNameAttrLogicalName => _entity.PrimaryNameAttribute;
		/// <summary>
		/// This throws through GetAttr when the primary id attribute is not among the built
		/// attributes.
		/// </summary>
		public IAttributeInfo PrimaryIdAttr => GetAttr(PrimaryIdAttrLogicalName);

	    /// <summary>
	    /// A null metadata flag counts as not an activity.
	    /// </summary>
	    public bool IsActivity => _entity.IsActivity ?? false;

		public IList<IAttributeInfo> Attributes => _attributes ?? (_attributes = _attributeFactory.CreateList());

		public IAttributeInfo GetAttr(string logicalName)
		{
		    var attr = FindAttr(logicalName);
		    if (attr == null)
		    {
			    throw new DynamicsServiceException("Cannot find attribute with logical name '" + logicalName + "' for entity " + _entity.LogicalName);
		    }
		    return attr;
		}

		public IAttributeInfo FindAttr(string logicalName)
		{
			// The match is exact and case-sensitive, and the first of any duplicate names wins.
			return Attributes.FirstOrDefault(a => a.LogicalName == logicalName);
		}

		public IAttributeInfo GetAttrByDisplayName(string displayName)
		{
			var attr = Attributes.FirstOrDefault(a => a.DisplayName == displayName);
			if (attr == null)
			{
				throw new DynamicsServiceException("Cannot find attribute with display name '" + displayName + "' for entity " + _entity.LogicalName);
			}
			return attr;
		}

		public bool IsCustom
		{
			get
			{
				// An entity counts as custom only when it is flagged custom, is user- or
				// organization-owned, and has a non-empty display label; a null IsCustomEntity
				// counts as false.
				if (_entity.IsCustomEntity == true && IsCustomOwnershipType)
				{
					return HasDisplayNameDefined;
				}
				return false;
			}
		}

		private bool HasDisplayNameDefined
		{
			get
			{
				return !String.IsNullOrEmpty(Utils.GetLabelValue(_entity.DisplayName));
			}
		}

		private bool IsCustomOwnershipType
		{
			get
			{
				if (_entity.OwnershipType == null)
				{
					return false;
				}
				// These are bit tests, so an ownership value that combines several flags still
				// qualifies if either flag is set.
				return (_entity.OwnershipType.Value & OwnershipTypes.UserOwned) == OwnershipTypes.UserOwned ||
					   (_entity.OwnershipType.Value & OwnershipTypes.OrganizationOwned) == OwnershipTypes.OrganizationOwned;
			}
		}
    }
}
