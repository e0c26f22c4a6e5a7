/*
 * Implements the Get Services activity. It has no inputs, declares a Service Count output plus
 * NagiosService fields, and builds a query from the activity filters with
 * GetServicesFilterBuilder. ServicesPublisher publishes the results of ctx.Service.GetServices.
 * Every filter name is translated to its server field and type through the ActivityData lookups on
 * NagiosService, with no special cases and no post-filtering.
 */
using System.Collections.Generic;
using Evmeto.IntegrationPack.NagiosXi.Activities.ActivityData;
using Evmeto.IntegrationPack.NagiosXi.Service;
using Microsoft.SystemCenter.Orchestrator.Integration;
using Microsoft.SystemCenter.Orchestrator.Integration.Paradigm;

namespace Evmeto.IntegrationPack.NagiosXi.Domain.Command
{
    public class GetServicesCmd : ActivityCmdBase
    {
        protected override void DoDesign(IDesignContext ctx)
        {
            ctx.DesignOutput("Service Count").AsNumber();
            ctx.DesignCorrelatedOutputs(typeof(NagiosService));
        }

        protected override IPublisher DoExecute(IExecuteContext ctx)
        {
            var filter = new GetServicesFilterBuilder(ctx.ActivityFilters);

            var services = ctx.Service.GetServices(filter);
            return new ServicesPublisher(services);
        }

        protected override void Validate(IExecuteContext ctx)
        {
        }

        /// <summary>
        /// Only the name and type lookups are overridden; value conversion and query assembly are
        /// left to the base builder.
        /// </summary>
        private class GetServicesFilterBuilder : FilterBuilderRestApi
        {
            public GetServicesFilterBuilder(IEnumerable<IFilterCriteria> activityFilters) : base(activityFilters)
            {
            }

            protected override string GetInternalName(IFilterCriteria filterCriteria)
            {
                return ActivityData.GetInternalName<NagiosService>(filterCriteria.Name);
            }

            /// <summary>
            /// The type is written as System.Type because this file has no using directive for
            /// System.
            /// </summary>
            protected override System.Type GetInternalType(IFilterCriteria filterCriteria)
            {
                return ActivityData.GetPropertyType<NagiosService>(filterCriteria.Name);
            }
        }

        public class ServicesPublisher : IPublisher
        {
            private readonly ICollection<NagiosService> _services;

            public ServicesPublisher(ICollection<NagiosService> services)
            {
                _services = services;
            }

            public void Publish(IActivityResponse response)
            {
                // Service Count is the number that PublishRange reports for the published
                // services.
                var serviceCount = response.PublishRange(_services);

                response.Publish("Service Count", serviceCount);
            }
        }
    }
}
