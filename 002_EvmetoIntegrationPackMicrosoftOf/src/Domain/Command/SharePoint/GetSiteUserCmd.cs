/*
 * Lists the users of a SharePoint site, or of one site group when Site Group is given, and
 * publishes them along with a Count. Unlike GetSiteCmd, it does not apply the activity filters
 * locally. Instead they are wrapped in a LinqQueryBuilder and passed to the service together with
 * the query.
 */
using System.Collections.Generic;
using System.Linq;
using Evmeto.IntegrationPack.Microsoft.Office365.Activities.ActivityData;
using Evmeto.IntegrationPack.Microsoft.Office365.Service;
using Microsoft.SystemCenter.Orchestrator.Integration;

namespace Evmeto.IntegrationPack.Microsoft.Office365.Domain.Command.SharePoint
{
    public class GetSiteUserCmd : ActivityCommandSp
    {
        /// <summary>
        /// Static cache shared by every instance, loaded during a design only while it is still
        /// empty.
        /// </summary>
        private static ICollection<string> _siteGroups = new List<string>();

        protected override void DoDesign(IDesignContext ctx)
        {
            if (_siteGroups.Count == 0)
            {
                _siteGroups = ((IDesignContextSp)ctx).SpService.GetSiteGroups();
            }

            ctx.DesignInput("Site URL").AsString().WithDefaultValue(((IDesignContextSp)ctx).SpService.Config.ResourceUrl);

            ctx.DesignOutput("Count").AsNumber();
            ctx.DesignCorrelatedOutputs(typeof(SiteUser));

            ctx.DesignInput("Site Group").AsString().WithListBrowser(_siteGroups).WithDefaultValue(_siteGroups.FirstOrDefault()).NotRequired();
        }

        protected override void Validate(IExecuteContext ctx)
        {
            ValidateRequiredInput("Site URL", ctx);
        }

        protected override IPublisher DoExecute(IExecuteContext ctx)
        {
            var siteUrl = ctx["Site URL"].AsString();
            var queryBuilder = new LinqQueryBuilder(ctx.ActivityFilters);

            // The presence of the optional Site Group input, not its value, decides between
            // GetGroupUsers and GetSiteUsers.
            var siteUsers = ctx.ContainsInput("Site Group") ? ((IExecuteContextSp)ctx).SpService.GetGroupUsers(siteUrl, ctx["Site Group"].AsString(), queryBuilder) : ((IExecuteContextSp)ctx).SpService.GetSiteUsers(siteUrl, queryBuilder);

            return new SiteUserPublisher(siteUsers);
        }
    }

    /// <summary>
    /// Publishes each SiteUser through PublishRange, then publishes the count that call returns as
    /// Count.
    /// </summary>
    public class SiteUserPublisher : IPublisher
    {
        private readonly ICollection<SiteUser> _siteUsers;

        public SiteUserPublisher(ICollection<SiteUser> siteUsers)
        {
            _siteUsers = siteUsers;
        }

        public void Publish(IActivityResponse activityResponse)
        {
            var count = activityResponse.PublishRange(_siteUsers);
            activityResponse.Publish("Count", count);
        }
    }
}
