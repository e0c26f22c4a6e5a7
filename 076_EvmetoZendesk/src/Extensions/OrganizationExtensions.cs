/*
 * Converts an Organization into a PSObject that carries only its output-marked properties, using
 * the shared ZendeskObjectExtensionsCommon conversion.
 */
using System.Management.Automation;

using Evmeto.Zendesk.Library.Helpers;
using Evmeto.Zendesk.Library.Model;

namespace Evmeto.Zendesk.Extensions
{
    public static class OrganizationExtensions
    {
        public static object ToPsObject(this Organization organization)
        {
            return ZendeskObjectExtensionsCommon.ToPsObject(organization,
                ZendeskPropertyInfo.GetProperties<Organization>());
        }
    }
}
