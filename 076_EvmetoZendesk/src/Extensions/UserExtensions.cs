/*
 * Converts a User into a PSObject of its output-marked properties, using the shared
 * ZendeskObjectExtensionsCommon routine.
 */
using System.Management.Automation;

using Evmeto.Zendesk.Library.Helpers;
using Evmeto.Zendesk.Library.Model;

namespace Evmeto.Zendesk.Extensions
{
    public static class UserExtensions
    {
        public static object ToPsObject(this User user)
        {
            return ZendeskObjectExtensionsCommon.ToPsObject(user,
                ZendeskPropertyInfo.GetProperties<User>());
        }
    }
}
