/*
 * Implements the Get Hosts activity. It has no inputs, declares a Host Count output plus
 * NagiosHost fields, and builds a query from the activity filters with GetHostsFilterBuilder.
 * HostsPublisher publishes the results of ctx.Service.GetHosts. Every filter name is translated to
 * its server field and type through the ActivityData lookups on NagiosHost, with no special cases
 * and no post-filtering.
 */
using System;
using System.Collections.Generic;
using Evmeto.IntegrationPack.NagiosXi.Activities.ActivityData;
using Evmeto.IntegrationPack.NagiosXi.Service;
using Microsoft.SystemCenter.Orchestrator.Integration;
using Microsoft.SystemCenter.Orchestrator.Integration.Paradigm;

namespace Evmeto.IntegrationPack.NagiosXi.Domain.Command
{
    public class GetHostsCmd : ActivityCmdBase
    {
        protected override void DoDesign(IDesignContext ctx)
        {
            ctx.DesignOutput("Host Count").AsNumber();
            ctx.DesignCorrelatedOutputs(typeof(NagiosHost));
        }

        protected override IPublisher DoExecute(IExecuteContext ctx)
        {
            var filter = new GetHostsFilterBuilder(ctx.ActivityFilters);

            var hosts = ctx.Service.GetHosts(filter);
            return new HostsPublisher(hosts);
        }

        protected override void Validate(IExecuteContext ctx)
        {
        }

        /// <summary>
        /// Only the name and type lookups are overridden; value conversion and query assembly are
        /// left to the base builder.
        /// </summary>
        private class GetHostsFilterBuilder : FilterBuilderRestApi
        {
            public GetHostsFilterBuilder(IEnumerable<IFilterCriteria> activityFilters) : base(activityFilters)
            {
            }

            protected override string GetInternalName(IFilterCriteria filterCriteria)
            {
                return ActivityData.GetInternalName<NagiosHost>(filterCriteria.Name);
            }

            protected override Type GetInternalType(IFilterCriteria filterCriteria)
            {
                return ActivityData.GetPropertyType<NagiosHost>(filterCriteria.Name);
            }
        }

        public class HostsPublisher : IPublisher
        {
            private readonly ICollection<NagiosHost> _hosts;

            public HostsPublisher(ICollection<NagiosHost> hosts)
            {
                _hosts = hosts;
            }

            public void Publish(IActivityResponse response)
            {
                // Host Count is the number that PublishRange reports for the published hosts.
                var hostCount = response.PublishRange(_hosts);

                response.Publish("Host Count", hostCount);
            }
        }
    }
}
