/*
 * Removes a permission level from either a user or a site group on a SharePoint site. DoDesign
 * fills two static lists from the service, site group names and role definitions, and builds a
 * form whose middle input depends on Remove For. Validate requires Site URL, Remove For and
 * whichever user or group input that choice calls for. DoExecute encodes a user's login name
 * through the ClaimEncoder before calling RemoveSiteUserRole, passes a group name to
 * RemoveSiteGroupRole as given, and returns a NullPublisher.
 */
using System.Collections.Generic;
using System.Linq;
using Evmeto.IntegrationPack.Microsoft.Office365.Strings.SharePoint;
using static Evmeto.IntegrationPack.Microsoft.Office365.Strings.SharePoint.Display;

namespace Evmeto.IntegrationPack.Microsoft.Office365.Domain.Command.SharePoint
{
    public class RemoveSitePermissionsCmd : ActivityCommandSp
    {
        /// <summary>
        /// These are static, so the lists fetched at design time are shared by every instance in
        /// the process.
        /// </summary>
        private static ICollection<string> _siteGroups = new List<string>();
        private static ICollection<string> _permissions = new List<string>();

        protected override void DoDesign(IDesignContext ctx)
        {
            // Both lists are fetched again if either is empty, so a site with no groups triggers
            // two service calls on every design pass.
            if (_siteGroups.Count == 0 || _permissions.Count == 0)
            {
                _siteGroups = ((IDesignContextSp)ctx).SpService.GetSiteGroups();
                _permissions = ((IDesignContextSp)ctx).SpService.GetRoleDefinitions();
            }

            ctx.DesignInput("Site URL").AsString()
                .WithDefaultValue(((IDesignContextSp)ctx).SpService.Config.ResourceUrl);

            ctx.DesignInput("Remove For").AsString()
                .WithListBrowser(RemoveForOptions.List).WithDefaultValue("User")
                .WithRedesign();

            // While Remove For has no value yet, this falls back to "User", the declared default.
            switch (ctx.ContainsInput("Remove For") ? ctx["Remove For"].AsString() : "User")
            {
                case "User":
                    ctx.DesignInput("Login Name").AsString();
                    break;

                case "Group":
                    ctx.DesignInput("Site Group").AsString()
                        .WithListBrowser(_siteGroups).WithDefaultValue(_siteGroups.FirstOrDefault());
                    break;

                default:
                    // Any value outside the two handled options is rejected here and again in
                    // Validate.
                    throw ExceptionFactory.InvalidProperty("Remove For");
            }

            ctx.DesignInput("Permissions").AsString()
                .WithListBrowser(_permissions).WithDefaultValue(_permissions.FirstOrDefault())
                .NotRequired();
        }

        protected override void Validate(IExecuteContext ctx)
        {
            ValidateRequiredInput("Site URL", ctx);
            ValidateRequiredInput("Remove For", ctx);
            switch (ctx["Remove For"].AsString())
            {
                case "User":
                    ValidateRequiredInput("Login Name", ctx);
                    break;
                case "Group":
                    ValidateRequiredInput("Site Group", ctx);
                    break;
                default:
                    throw ExceptionFactory.InvalidProperty("Remove For");
            }
        }

        protected override IPublisher DoExecute(IExecuteContext ctx)
        {
            var siteUrl = ctx["Site URL"].AsString();
            var permissions = ctx["Permissions"].AsString();
            var removeFor = ctx["Remove For"].AsString();
            // There is no default case, so a value other than User or Group makes no service call
            // and still returns a NullPublisher.
            switch (removeFor)
            {
                case "User":
                    var loginName = ctx["Login Name"].AsString();
                    var encodedLoginName = ((IExecuteContextSp)ctx).SpService.ClaimEncoder.EncodeClaim(loginName);
                    ((IExecuteContextSp)ctx).SpService.RemoveSiteUserRole(siteUrl, encodedLoginName, permissions);
                    break;
                case "Group":
                    var siteGroup = ctx["Site Group"].AsString();
                    ((IExecuteContextSp)ctx).SpService.RemoveSiteGroupRole(siteUrl, siteGroup, permissions);
                    break;
            }
            return new NullPublisher();
        }
    }
}
