/*
 * Removes a user from one site group, or from the SharePoint site entirely when no group is given.
 * DoDesign caches the site group names in a static list for the optional group input. DoExecute
 * encodes the login name through the ClaimEncoder and chooses the service call by whether that
 * input is present.
 */
using System.Collections.Generic;
using System.Linq;
using Evmeto.IntegrationPack.Microsoft.Office365.Strings.SharePoint;
using static Evmeto.IntegrationPack.Microsoft.Office365.Strings.SharePoint.Display;

namespace Evmeto.IntegrationPack.Microsoft.Office365.Domain.Command.SharePoint
{
    public class RemoveSiteUserCmd : ActivityCommandSp
    {
        private static ICollection<string> _siteGroups = new List<string>();

        protected override void DoDesign(IDesignContext ctx)
        {
            // If the service returns an empty list, it is fetched again on the next design pass.
            if (_siteGroups.Count == 0)
            {
                _siteGroups = ((IDesignContextSp)ctx).SpService.GetSiteGroups();
            }

            ctx.DesignInput("Site URL").AsString()
                .WithDefaultValue(((IDesignContextSp)ctx).SpService.Config.ResourceUrl);

            ctx.DesignInput("Login Name").AsString();

            ctx.DesignInput("Remove From Group").AsString()
                .WithListBrowser(_siteGroups).WithDefaultValue(_siteGroups.FirstOrDefault())
                .NotRequired();
        }

        protected override void Validate(IExecuteContext ctx)
        {
            ValidateRequiredInput("Site URL", ctx);
            ValidateRequiredInput("Login Name", ctx);
        }

        protected override IPublisher DoExecute(IExecuteContext ctx)
        {
            var siteUrl = ctx["Site URL"].AsString();
            var loginName = ctx["Login Name"].AsString();
            var encodedLoginName = ((IExecuteContextSp)ctx).SpService.ClaimEncoder.EncodeClaim(loginName);

            // With a group chosen, only that group membership is removed; with the input left
            // empty, RemoveUserFromSite is called instead.
            if (ctx.ContainsInput("Remove From Group"))
            {
                ((IExecuteContextSp)ctx).SpService.RemoveUserFromSiteGroup(siteUrl, encodedLoginName, ctx["Remove From Group"].AsString());
            }
            else
            {
                ((IExecuteContextSp)ctx).SpService.RemoveUserFromSite(siteUrl, encodedLoginName);
            }
            return new NullPublisher();
        }
    }
}
