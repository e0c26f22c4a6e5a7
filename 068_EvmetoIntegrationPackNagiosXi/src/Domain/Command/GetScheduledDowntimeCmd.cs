/*
 * Implements the Get Scheduled Downtime activity. It has no inputs and declares a count output
 * plus NagiosScheduledDowntime fields. It builds a query with GetScheduledDowntimeFilterBuilder
 * and sends it through ctx.Service.GetScheduledDowntime. Downtime ID, Triggered By and Downtime
 * Type criteria are withheld from the query and gathered in PostFilters. DoPostFiltering applies
 * them to the returned list before ScheduledDowntimePublisher publishes it. Object Type is mapped
 * by hand to objecttype_id with the ObjectType enum.
 */
using System;
using System.Collections.Generic;
using Evmeto.IntegrationPack.NagiosXi.Activities.ActivityData;
using Evmeto.IntegrationPack.NagiosXi.Activities.ActivityData.Common;
using Evmeto.IntegrationPack.NagiosXi.Service;
using Microsoft.SystemCenter.Orchestrator.Integration;
using Microsoft.SystemCenter.Orchestrator.Integration.Paradigm;

namespace Evmeto.IntegrationPack.NagiosXi.Domain.Command
{
    public class GetScheduledDowntimeCmd : ActivityCmdBase
    {
        protected override void DoDesign(IDesignContext ctx)
        {
            ctx.DesignOutput("Scheduled Downtime Count").AsNumber();
            ctx.DesignCorrelatedOutputs(typeof(NagiosScheduledDowntime));
        }

        protected override IPublisher DoExecute(IExecuteContext ctx)
        {
            var filter = new GetScheduledDowntimeFilterBuilder(ctx.ActivityFilters);

            var schDowntime = ctx.Service.GetScheduledDowntime(filter);

            // The server applies only the criteria that were sent; the withheld ones are applied
            // here, in memory, to the returned records.
            return new ScheduledDowntimePublisher(DoPostFiltering(schDowntime, filter.PostFilters));
        }

        protected override void Validate(IExecuteContext ctx)
        {
        }

        public class GetScheduledDowntimeFilterBuilder : FilterBuilderRestApi
        {
            public GetScheduledDowntimeFilterBuilder(IEnumerable<IFilterCriteria> activityFilters) : base(activityFilters)
            {
            }
            /// <summary>
            /// Each of the three withheld names adds its criterion to PostFilters and returns an
            /// empty string in place of a query fragment. Two criteria with the same name are both
            /// kept.
            /// </summary>
            protected override string BuildFilter(IFilterCriteria filterCriteria)
            {
                if (filterCriteria.Name == "Downtime ID")
                {
                    PostFilters.Add(filterCriteria);
                    return string.Empty;
                }

                if (filterCriteria.Name == "Triggered By")
                {
                    PostFilters.Add(filterCriteria);
                    return string.Empty;
                }

                if (filterCriteria.Name == "Downtime Type")
                {
                    PostFilters.Add(filterCriteria);
                    return string.Empty;
                }

                return base.BuildFilter(filterCriteria);
            }

            protected override string GetInternalName(IFilterCriteria filterCriteria)
            {
                // Every name other than Object Type uses the field name and property type recorded
                // on NagiosScheduledDowntime.
                if (filterCriteria.Name == "Object Type")
                {
                    return "objecttype_id";
                }

                return ActivityData.GetInternalName<NagiosScheduledDowntime>(filterCriteria.Name);
            }

            protected override Type GetInternalType(IFilterCriteria filterCriteria)
            {
                if (filterCriteria.Name == "Object Type")
                {
                    return typeof(ObjectType);
                }

                return ActivityData.GetPropertyType<NagiosScheduledDowntime>(filterCriteria.Name);
            }
        }

        public class ScheduledDowntimePublisher : IPublisher
        {
            private readonly ICollection<NagiosScheduledDowntime> _schDowntime;

            public ScheduledDowntimePublisher(ICollection<NagiosScheduledDowntime> schDowntime)
            {
                _schDowntime = schDowntime;
            }

            public void Publish(IActivityResponse response)
            {
                // The published count is what PublishRange reports for the list after the
                // in-memory filtering done in DoExecute.
                var downTimeCount = response.PublishRange(_schDowntime);

                response.Publish("Scheduled Downtime Count", downTimeCount);
            }
        }
    }
}
