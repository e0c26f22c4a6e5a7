/*
 * Adds a user to a SharePoint site, optionally straight into a site group. The service's
 * ClaimEncoder encodes the login name before the AddUserProperties object is built. Email and
 * title are copied only when those inputs are present. Whether Site Group is present decides
 * between AddUserToSiteGroup and AddUserToSite. Nothing is published.
 */
using System.Collections.Generic;
using System.Linq;
using Evmeto.IntegrationPack.Microsoft.Office365.Service;
using Microsoft.SystemCenter.Orchestrator.Integration;

namespace Evmeto.IntegrationPack.Microsoft.Office365.Domain.Command.SharePoint
{
    public class AddSiteUserCmd : ActivityCommandSp
    {
        /// <summary>
        /// Static cache shared by every instance. DoDesign refills it from the service only while
        /// it is empty, so an empty result is fetched again on the next design.
        /// </summary>
        private static ICollection<string> _siteGroups = new List<string>();

        protected override void DoDesign(IDesignContext ctx)
        {
            if (_siteGroups.Count == 0)
            {
                _siteGroups = ((IDesignContextSp)ctx).SpService.GetSiteGroups();
            }

            ctx.DesignInput("Site URL").AsString().WithDefaultValue(((IDesignContextSp)ctx).SpService.Config.ResourceUrl);
            ctx.DesignInput("Login Name").AsString();
            ctx.DesignInput("User Email").AsString().NotRequired();
            ctx.DesignInput("User Title").AsString().NotRequired();
            ctx.DesignInput("Site Group").AsString().WithListBrowser(_siteGroups).WithDefaultValue(_siteGroups.FirstOrDefault()).NotRequired();
        }

        protected override void Validate(IExecuteContext ctx)
        {
            ValidateRequiredInput("Site URL", ctx);
            ValidateRequiredInput("Login Name", ctx);
        }


        protected override IPublisher DoExecute(IExecuteContext ctx)
        {
            var siteUrl = ctx["Site URL"].AsString();
            var userLogin = ctx["Login Name"].AsString();

            var newUser = new AddUserProperties(((IExecuteContextSp)ctx).SpService.ClaimEncoder.EncodeClaim(userLogin));

            if (ctx.ContainsInput("User Email"))
            {
                newUser.Email = ctx["User Email"].AsString();
            }

            if (ctx.ContainsInput("User Title"))
            {
                newUser.Title = ctx["User Title"].AsString();
            }

            // Site Group is optional, so it is the input's absence, not an empty value, that
            // selects the plain add to the site.
            if (ctx.ContainsInput("Site Group"))
            {
                ((IExecuteContextSp)ctx).SpService.AddUserToSiteGroup(siteUrl, newUser, ctx["Site Group"].AsString());
            }
            else
            {
                ((IExecuteContextSp)ctx).SpService.AddUserToSite(siteUrl, newUser);
            }

            return new NullPublisher();
        }
    }
}
