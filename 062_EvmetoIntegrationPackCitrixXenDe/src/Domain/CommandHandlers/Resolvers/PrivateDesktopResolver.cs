/*
 * Resolves a private desktop by looking up a machine by UID or name and accepting it only when its
 * DesktopKind is "Private". On success it stores the machine's UID, machine name and desktop group
 * name.
 */
using System.Management.Automation;

using Evmeto.IntegrationPack.Citrix.XenDesktop.Domain.Core;
using Evmeto.IntegrationPack.Citrix.XenDesktop.Domain.Interface;
using Evmeto.IntegrationPack.Citrix.XenDesktop.PsGateway;

namespace Evmeto.IntegrationPack.Citrix.XenDesktop.Domain.CommandHandlers.Resolvers
{
    public class PrivateDesktopResolver : Resolver
    {
        public int PrivateDesktopUid { get; private set; }
        public string PrivateDesktopName { get; private set; }
        public string DesktopGroupName { get; private set; }

        public PrivateDesktopResolver(Core.XenDesktop xenDesktop) : base(xenDesktop)
        {
        }

        public void ResolvePrivateDesktop(string pdUid, string pdName)
        {
            PSObject privateDesktop = null;

            // There is no private-desktop query, so the machine lookups are used. The UID wins
            // over the name, and with both empty no query is made.
            if (!string.IsNullOrEmpty(pdUid))
                privateDesktop = XenDesktop.GetMachineByUid(pdUid);
            else if (!string.IsNullOrEmpty(pdName))
                privateDesktop = XenDesktop.GetMachineByName(pdName);

            if (privateDesktop == null)
                throw ExceptionFactory.PrivateDesktopNotFound(pdUid, pdName);

            string desktopKind = privateDesktop.GetProperty<string>("DesktopKind");
            // The comparison is exact and case-sensitive, and a null kind also fails. A missing
            // machine and a non-private one raise the same exception, so callers cannot tell them
            // apart.
            if (desktopKind == null || desktopKind != "Private")
                throw ExceptionFactory.PrivateDesktopNotFound(pdUid, pdName);

            PrivateDesktopUid = privateDesktop.GetProperty<int>("Uid");
            PrivateDesktopName = privateDesktop.GetProperty<string>("MachineName");
            // All three properties are set only after both checks pass.
            DesktopGroupName = privateDesktop.GetProperty<string>("DesktopGroupName");
        }

    }
}
