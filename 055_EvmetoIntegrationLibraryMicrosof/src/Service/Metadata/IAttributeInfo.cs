/*
 * Read-only metadata for one attribute: its names and type, the operations it allows, and its
 * option set and Targets collection. IEntityInfo returns these, and IAttributeSupport takes them
 * as input to its checks.
 */
using System;
using System.Collections.Generic;

namespace Evmeto.IntegrationLibrary.Microsoft.Dynamics.Service.Metadata
{
    public interface IAttributeInfo
    {

        String AttributeOf { get; }

        String AttributeType { get; }

        String DateTimeBehavior { get; }

        String DisplayName { get; }

        String EntityLogicalName { get; }

        Boolean IsLogical { get; }

        Boolean IsPrimaryId { get; }

        Boolean IsPrimaryName { get; }

        Boolean IsValidForCreate { get; }

        Boolean IsValidForRead { get; }

        Boolean IsValidForUpdate { get; }

        /// <summary>
        /// Separate from IsLogical and AttributeOf; the interface does not tie these three flags
        /// together.
        /// </summary>
        Boolean IsChildAttribute { get; }

        String LogicalName { get; }

        OptionSetInfo OptionsSet { get; }

        ICollection<String> Targets { get; }

        Boolean IsRetrievable { get; }

        Boolean IsSortable { get; }

        Boolean IsRequired { get; }

        String ManagedPropertyValueType { get; }
    }
}
