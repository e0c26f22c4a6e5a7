/*
 * Module-wide constants: the module name, the comma-separated list of SDPOnDemand authorization
 * scopes, and a redirect URL.
 */
using System.Management.Automation;

namespace Evmeto.ServiceDeskPlus.Model
{
    internal static class Constants
    {
        public const string ModuleName = "Evmeto.ServiceDeskPlus";
        public const string AuthorizationScope = "SDPOnDemand.requests.ALL,SDPOnDemand.assets.ALL,SDPOnDemand.setup.ALL,SDPOnDemand.general.ALL,SDPOnDemand.projects.ALL,SDPOnDemand.Users.ALL";
        public const string RedirectUrl = "https://www.zoho.com";
    }
}
