/*
 * Grants a SharePoint permission level on a site to either a user or a site group. The Assign For
 * input drives all three stages. DoDesign adds either a Login Name or a Site Group input, Validate
 * requires whichever one matches, and DoExecute claim-encodes the login for a user or passes the
 * group name unchanged before calling the matching service method. During design and validation,
 * any Assign For value other than User or Group throws an invalid property exception.
 */
using System.Collections.Generic;
using System.Linq;
using Evmeto.IntegrationPack.Microsoft.Office365.Service;
using Evmeto.IntegrationPack.Microsoft.Office365.Strings.SharePoint;
using Microsoft.SystemCenter.Orchestrator.Integration;

namespace Evmeto.IntegrationPack.Microsoft.Office365.Domain.Command.SharePoint
{
    public class AssignSitePermissionsCmd : ActivityCommandSp
    {
        private static ICollection<string> _siteGroups = new List<string>();
        private static ICollection<string> _permissions = new List<string>();

        protected override void DoDesign(IDesignContext ctx)
        {
            // Both static lists are reloaded together when either one is empty. So if the service
            // returns an empty list for one, both are fetched again on each design.
            if (_siteGroups.Count == 0 || _permissions.Count == 0)
            {
                _siteGroups = ((IDesignContextSp)ctx).SpService.GetSiteGroups();
                _permissions = ((IDesignContextSp)ctx).SpService.GetRoleDefinitions();
            }

            ctx.DesignInput("Site URL").AsString().WithDefaultValue(((IDesignContextSp)ctx).SpService.Config.ResourceUrl);
            ctx.DesignInput("Permissions").AsString().WithListBrowser(_permissions).WithDefaultValue(_permissions.FirstOrDefault());
            // Redesign lets the switch below swap between the Login Name and Site Group inputs
            // when the choice changes.
            ctx.DesignInput("Assign For").AsString().WithListBrowser(Display.AssignForOptions.List).WithDefaultValue("User").WithRedesign();

            // An absent input means a fresh design, which follows the User default.
            var assignFor = ctx.ContainsInput("Assign For") ? ctx["Assign For"].AsString() : "User";
            switch (assignFor)
            {
                case "User":
                    ctx.DesignInput("Login Name").AsString();
                    break;
                case "Group":
                    ctx.DesignInput("Site Group").AsString().WithListBrowser(_siteGroups).WithDefaultValue(_siteGroups.FirstOrDefault());
                    break;
                default:
                    throw ExceptionFactory.InvalidProperty("Assign For");
            }
        }

        protected override void Validate(IExecuteContext ctx)
        {
            ValidateRequiredInput("Site URL", ctx);
            ValidateRequiredInput("Permissions", ctx);
            ValidateRequiredInput("Assign For", ctx);

            var assignFor = ctx["Assign For"].AsString();
            switch (assignFor)
            {
                case "User":
                    ValidateRequiredInput("Login Name", ctx);
                    break;
                case "Group":
                    ValidateRequiredInput("Site Group", ctx);
                    break;
                default:
                    throw ExceptionFactory.InvalidProperty("Assign For");
            }
        }

        protected override IPublisher DoExecute(IExecuteContext ctx)
        {
            var siteUrl = ctx["Site URL"].AsString();
            var permissions = ctx["Permissions"].AsString();
            var assignFor = ctx["Assign For"].AsString();

            // There is no default branch: an Assign For value other than User or Group assigns
            // nothing and still returns an empty publisher.
            switch (assignFor)
            {
                case "User":
                    var loginName = ctx["Login Name"].AsString();
                    var encodedClaim = ((IExecuteContextSp)ctx).SpService.ClaimEncoder.EncodeClaim(loginName);
                    ((IExecuteContextSp)ctx).SpService.AssignSiteUserRole(siteUrl, encodedClaim, permissions);
                    break;

                case "Group":
                    var siteGroup = ctx["Site Group"].AsString();
                    ((IExecuteContextSp)ctx).SpService.AssignSiteGroupRole(siteUrl, siteGroup, permissions);
                    break;
            }

            return new NullPublisher();
        }
    }
}
