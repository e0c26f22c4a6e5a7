/*
 * Puts a ServiceDesk Plus type name built from the resource type at the front of a PowerShell
 * object's type names.
 */
using System.Management.Automation;
using EnsureThat;
using Evmeto.ServiceDeskPlus.Model;

namespace Evmeto.ServiceDeskPlus.Helpers
{
    internal static class PSObjectExtensions
    {
        public static void SetTypeInformation(this PSObject source, ResourceType resourceType)
        {
            Ensure.Any.IsNotNull(source, nameof(source));
            Ensure.Any.IsNotNull(resourceType, nameof(resourceType));

            var typeName = $"Evmeto.ManageEngine.ServiceDeskPlus.{resourceType.TypeName}";
            // Index 0 gives this name precedence, e.g. TypeName Request yields
            // Evmeto.ManageEngine.ServiceDeskPlus.Request first.
            source.TypeNames.Insert(0, typeName);
        }
    }
}
