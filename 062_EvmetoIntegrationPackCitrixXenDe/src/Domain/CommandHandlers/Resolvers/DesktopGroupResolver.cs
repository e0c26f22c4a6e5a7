/*
 * Finds a single desktop group by UID or name through the XenDesktop core and stores its name and
 * UID for the caller to read afterwards.
 */
using System.Management.Automation;

using Evmeto.IntegrationPack.Citrix.XenDesktop.Domain.Core;
using Evmeto.IntegrationPack.Citrix.XenDesktop.Domain.Interface;
using Evmeto.IntegrationPack.Citrix.XenDesktop.PsGateway;

namespace Evmeto.IntegrationPack.Citrix.XenDesktop.Domain.CommandHandlers.Resolvers
{
    public class DesktopGroupResolver : Resolver
    {
        public string GroupName { get; private set; }
        public int GroupUid { get; private set; }

        public DesktopGroupResolver(Core.XenDesktop xenDesktop) : base(xenDesktop)
        {
        }

        public void ResolveDesktopGroup(string groupUid, string groupName)
        {
            PSObject desktopGroup = null;

            // The UID is checked first and the name is used only when the UID is null or empty.
            // With neither supplied, desktopGroup stays null and GroupNotFoundException is thrown.
            if (!string.IsNullOrEmpty(groupUid))
                desktopGroup = XenDesktop.GetDesktopGroupByUid(groupUid);
            else if (!string.IsNullOrEmpty(groupName))
                desktopGroup = XenDesktop.GetDesktopGroupByName(groupName);

            if (desktopGroup == null)
                throw ExceptionFactory.GroupNotFoundException(groupUid, groupName);

            // Both values come from the returned object, not from the arguments, and they are
            // assigned only on success.
            GroupName = desktopGroup.GetProperty<string>("Name");
            GroupUid = desktopGroup.GetProperty<int>("Uid");
        }
    }
}
