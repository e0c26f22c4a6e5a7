/*
 * Read-only metadata for one entity: its names, its primary id and primary name attributes, and
 * its attribute list, with lookups by logical name or display name.
 */
using System.Collections.Generic;

namespace Evmeto.IntegrationLibrary.Microsoft.Dynamics.Service.Metadata
{
    public interface IEntityInfo
    {
        string LogicalName { get; }

        string DisplayName { get; }

        string PrimaryIdAttrLogicalName { get; }

        string PrimaryNameAttrLogicalName { get; }

        IAttributeInfo PrimaryIdAttr { get; }

        IList<IAttributeInfo> Attributes { get; }

        bool IsCustom { get; }

        IAttributeInfo GetAttr(string logicalName);

        IAttributeInfo FindAttr(string logicalName);

        IAttributeInfo GetAttrByDisplayName(string displayName);
    }
}
