/*
 * Takes a site user's login name and optional title, email and admin flag, and passes them to the
 * service's update call. A separate service call is used when a site group is chosen. DoDesign
 * caches the site group names in a static list and offers them for the optional User In Group
 * input. DoExecute encodes the login name through the ClaimEncoder, builds an
 * UpdateSiteUserProperties over the context, calls UpdateSiteUserInGroup or UpdateSiteUser, and
 * returns a NullPublisher.
 */
using System.Collections.Generic;
using System.Linq;
using Evmeto.IntegrationPack.Microsoft.Office365.Service;
using Evmeto.IntegrationPack.Microsoft.Office365.Strings.SharePoint;
using static Evmeto.IntegrationPack.Microsoft.Office365.Strings.SharePoint.Display;

namespace Evmeto.IntegrationPack.Microsoft.Office365.Domain.Command.SharePoint
{
    public class UpdateSiteUserCmd : ActivityCommandSp
    {
        private static ICollection<string> _siteGroups = new List<string>();

        protected override void DoDesign(IDesignContext ctx)
        {
            // As in the other SharePoint activities, an empty list is fetched again on each design
            // pass.
            if (_siteGroups.Count == 0)
            {
                _siteGroups = ((IDesignContextSp)ctx).SpService.GetSiteGroups();
            }

            ctx.DesignInput("Site URL").AsString()
                .WithDefaultValue(((IDesignContextSp)ctx).SpService.Config.ResourceUrl);

            ctx.DesignInput("Login Name").AsString();

            // The default is the first cached group, or null when the site has none.
            ctx.DesignInput("User In Group").AsString()
                .WithListBrowser(_siteGroups).WithDefaultValue(_siteGroups.FirstOrDefault())
                .NotRequired();

            ctx.DesignInput("User Title").AsString()
                .NotRequired();

            ctx.DesignInput("User Email").AsString()
                .NotRequired();

            // A default of false means that a user who accepts the form as is will not be granted
            // admin rights.
            ctx.DesignInput("Is Admin User").AsBool()
                .WithBoolBrowser().WithDefaultValue(false)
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
            // Only the login name is encoded; the group name goes to the service exactly as
            // picked.
            var encodedLoginName = ((IExecuteContextSp)ctx).SpService.ClaimEncoder.EncodeClaim(loginName);

            var props = new UpdateSiteUserProperties(ctx);

            if (ctx.ContainsInput("User In Group"))
            {
                // Despite its name, this holds the site group name chosen from the list, not a
                // login.
                var loginNameInGroup = ctx["User In Group"].AsString();
                ((IExecuteContextSp)ctx).SpService.UpdateSiteUserInGroup(siteUrl, encodedLoginName, props, loginNameInGroup);
            }
            else ((IExecuteContextSp)ctx).SpService.UpdateSiteUser(siteUrl, encodedLoginName, props);

            return new NullPublisher();
        }
    }
}
