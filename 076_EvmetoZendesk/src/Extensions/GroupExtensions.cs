/*
 * Converts a Group into a PSObject of its output-marked properties, using the shared
 * ZendeskObjectExtensionsCommon routine.
 */
using System.Management.Automation;

using Evmeto.Zendesk.Library.Helpers;
using Evmeto.Zendesk.Library.Model;

namespace Evmeto.Zendesk.Extensions
{
    public static class GroupExtensions
    {
        public static object ToPsObject(this Group group)
        {
            return ZendeskObjectExtensionsCommon.ToPsObject(group,
                ZendeskPropertyInfo.GetProperties<Group>());
        }
    }
}
