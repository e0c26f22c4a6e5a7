/*
 * Implements the Get Host Status activity, which has no inputs. It declares a count plus
 * NagiosHostStatus outputs and builds a REST query from the activity filters through
 * GetHostStatusFilterBuilder. It then calls ctx.Service.GetHostStatus and publishes the result.
 * Current Check Attempt criteria are kept out of the query and collected in PostFilters.
 * DoPostFiltering applies them to the returned list before publishing. Is Pending, Current State
 * and State Type are mapped to server field names and types by hand; all other names go through
 * the NagiosHostStatus lookups.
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
    public class GetHostStatusCmd : ActivityCmdBase
    {
        protected override void DoDesign(IDesignContext ctx)
        {
            ctx.DesignOutput("Host Status Count").AsNumber();
            ctx.DesignCorrelatedOutputs(typeof(NagiosHostStatus));
        }

        protected override IPublisher DoExecute(IExecuteContext ctx)
        {
            var filter = new GetHostStatusFilterBuilder(ctx.ActivityFilters);

            var hostStatusList = ctx.Service.GetHostStatus(filter);

            // The returned list is narrowed in memory by the criteria that BuildFilter placed in
            // PostFilters.
            return new HostStatusPublisher(DoPostFiltering(hostStatusList, filter.PostFilters));
        }

        protected override void Validate(IExecuteContext ctx)
        {
        }

        public class GetHostStatusFilterBuilder : FilterBuilderRestApi
        {
            public GetHostStatusFilterBuilder(IEnumerable<IFilterCriteria> activityFilters) : base(activityFilters)
            {
            }

            protected override string BuildFilter(IFilterCriteria filterCriteria)
            {
                // Current Check Attempt is not sent to the server. The criterion is saved for
                // post-filtering, and an empty string is returned in place of its query fragment.
                if (filterCriteria.Name == "Current Check Attempt")
                {
                    PostFilters.Add(filterCriteria);
                    return string.Empty;
                }

                return base.BuildFilter(filterCriteria);
            }

            protected override string GetInternalName(IFilterCriteria filterCriteria)
            {
                switch (filterCriteria.Name)
                {
                    case "Is Pending":
                        return "has_been_checked";
                    case "Current State":
                        return "current_state";
                    case "State Type":
                        return "state_type";
                    default:
                        return ActivityData.GetInternalName<NagiosHostStatus>(filterCriteria.Name);
                }
            }

            protected override string GetInternalValue(IFilterCriteria filterCriteria)
            {
                if (filterCriteria.Name == "Is Pending")
                {
                    // Is Pending is the inverse of has_been_checked: Is Pending = true becomes
                    // "0", and false becomes "1".
                    return filterCriteria.Value.AsBoolean() == false ? "1" : "0";
                }

                return base.GetInternalValue(filterCriteria);
            }

            protected override Type GetInternalType(IFilterCriteria filterCriteria)
            {
                // Current State and State Type get enum types here. Every other name uses the
                // property type recorded on NagiosHostStatus.
                switch (filterCriteria.Name)
                {
                    case "Current State":
                        return typeof(NagiosHostStatus.State);
                    case "State Type":
                        return typeof(StateType);
                    default:
                        return ActivityData.GetPropertyType<NagiosHostStatus>(filterCriteria.Name);
                }
            }
        }

        /// <summary>
        /// Publishes each host status record, then the count that PublishRange reports. The second
        /// constructor also stores start and end time strings for Publish.
        /// </summary>
        public class HostStatusPublisher : IPublisher
        {
            private readonly string _endTime;
            private readonly ICollection<NagiosHostStatus> _hostStatusList;
            private readonly string _startTime;

            public HostStatusPublisher(ICollection<NagiosHostStatus> hostStatusList)
            {
                _hostStatusList = hostStatusList;
            }

            public HostStatusPublisher(ICollection<NagiosHostStatus> hostStatusList, string startTime,
                string endTime)
            {
                _hostStatusList = hostStatusList;
                _startTime = startTime;
                _endTime = endTime;
            }

            public void Publish(IActivityResponse response)
            {
                var hostStatusCount = response.PublishRange(_hostStatusList);

                response.Publish("Host Status Count", hostStatusCount);
                response.Publish("Start Time", _startTime);
                response.Publish("End Time", _endTime);
            }
        }
    }
}
