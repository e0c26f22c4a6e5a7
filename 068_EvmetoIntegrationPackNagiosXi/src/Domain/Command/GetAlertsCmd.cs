/*
 * Implements the Get Alerts activity. At design time it declares a start/end time range, a count,
 * NagiosAlert outputs and three filters. At run time it turns the time range and the activity
 * filters into a REST query and fetches alerts through ctx.Service.GetAlerts. It then passes the
 * alerts to AlertsPublisher. GetAlertsFilterBuilder adds starttime and endtime parameters. Unless
 * the user filters on Alert Type, it also limits logentry_type to the AlertType enum values. It
 * rewrites any non-equality Alert Type relation into an explicit In list of enum numbers.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Evmeto.Common.Extensions;
using Evmeto.IntegrationPack.NagiosXi.Activities.ActivityData;
using Evmeto.IntegrationPack.NagiosXi.Service;
using Microsoft.SystemCenter.Orchestrator.Integration;
using Microsoft.SystemCenter.Orchestrator.Integration.Paradigm;
using static Microsoft.SystemCenter.Orchestrator.Integration.Paradigm.SupportedRelations;

namespace Evmeto.IntegrationPack.NagiosXi.Domain.Command
{
    public class GetAlertsCmd : ActivityCmdBase
    {
        /// <summary>
        /// Start Time and End Time are entered as strings, with base-class defaults and a date-time
        /// picker. The outputs echo them back alongside the count and one set of fields per
        /// NagiosAlert. Alert Details also accepts wildcard relations.
        /// </summary>
        protected override void DoDesign(IDesignContext ctx)
        {
            ctx.DesignInput("Start Time").AsString().WithDefaultValue(StartTimeDefault).WithDateTimeBrowser();
            ctx.DesignInput("End Time").AsString().WithDefaultValue(EndTimeDefault).WithDateTimeBrowser();

            ctx.DesignOutput("Start Time").AsDateTime();
            ctx.DesignOutput("End Time").AsDateTime();
            ctx.DesignOutput("Alert Count").AsNumber();
            ctx.DesignCorrelatedOutputs(typeof(NagiosAlert));

            ctx.DesignFilter("Instance ID").WithRelations(Supported_Text_Relations);
            // Alert Type values must be AlertType enum names, because BuildFilter parses them with
            // Enum.Parse for every relation except EqualTo.
            ctx.DesignFilter("Alert Type")
                .WithRelations(Supported_Text_Relations)
                .WithListBrowser(NagiosAlert.AlertTypeOptions);
            ctx.DesignFilter("Alert Details").WithRelations(Supported_Text_And_Wildcard_Relations);
        }

        protected override IPublisher DoExecute(IExecuteContext ctx)
        {
            // Each input is read twice: once as a DateTime to build the query, and once as its
            // original string, which the publisher echoes to the outputs.
            var startTimeInput = ctx["Start Time"];
            var endTimeInput = ctx["End Time"];

            var filter = new GetAlertsFilterBuilder(ctx.ActivityFilters, startTimeInput.AsDateTime(), endTimeInput.AsDateTime());
            var alerts = ctx.Service.GetAlerts(filter);
            
            return new AlertsPublisher(alerts, startTimeInput.AsString(), endTimeInput.AsString());
        }

        /// <summary>
        /// Both inputs are required because DoExecute converts each of them with AsDateTime.
        /// </summary>
        protected override void Validate(IExecuteContext ctx)
        {
            ValidateRequiredInput("Start Time", ctx);
            ValidateRequiredInput("End Time", ctx);
        }

        public class AlertsPublisher : IPublisher
        {
            private readonly ICollection<NagiosAlert> _alerts;
            private readonly string _endTime;
            private readonly string _startTime;

            public AlertsPublisher(ICollection<NagiosAlert> alerts, string startTime, string endTime)
            {
                _alerts = alerts;
                _startTime = startTime;
                _endTime = endTime;
            }

            public void Publish(IActivityResponse response)
            {
                // Alert Count is the value PublishRange returns on the WithFiltering response, not
                // _alerts.Count taken directly.
                var alertCount = response.WithFiltering().PublishRange(_alerts);

                response.Publish("Alert Count", alertCount);
                response.Publish("Start Time", _startTime);
                response.Publish("End Time", _endTime);
            }
        }

        public class GetAlertsFilterBuilder : FilterBuilderRestApi
        {
            private const string LogEntryType = "logentry_type";

            /// <summary>
            /// The time bounds are added as starttime and endtime, with an empty relation string
            /// and ToUnixTime values. If no Alert Type filter was given, logentry_type In is added
            /// with every AlertType value joined by commas, so the query still asks only for alert
            /// entries. If an Alert Type filter is present, BuildFilter supplies that restriction
            /// instead.
            /// </summary>
            public GetAlertsFilterBuilder(IEnumerable<IFilterCriteria> activityFilters, DateTime startTime, DateTime endTime) : base(activityFilters)
            {
                AddFilter("starttime", "", startTime.ToUnixTime());
                AddFilter("endtime", "", endTime.ToUnixTime());
                
                if (!ContainsAlertTypeFilter(activityFilters))
                {
                    AddFilter(LogEntryType, In, string.Join(",", AlertTypes), typeof(NagiosAlert.AlertType));
                }
            }

            private static bool ContainsAlertTypeFilter(IEnumerable<IFilterCriteria> filters)
            {
                return filters.Any(filter => filter.Name == "Alert Type");
            }

            protected override string BuildFilter(IFilterCriteria filterCriteria)
            {
                // EqualTo, and every name other than Alert Type, takes the base path, where
                // GetInternalName and GetInternalType map Alert Type to logentry_type and the
                // AlertType enum. Any other Alert Type relation is parsed to its enum number and
                // expanded into an In list. Enum.Parse throws if the value is not an AlertType
                // name or number.
                if (filterCriteria.Name != "Alert Type" || filterCriteria.Relation == Relation.EqualTo)
                {
                    return base.BuildFilter(filterCriteria);
                }

                var alertType = (int)Enum.Parse(typeof(NagiosAlert.AlertType), filterCriteria.Value.AsString());
                return BuildAlertTypeFilter(filterCriteria.Relation, alertType);
            }

            /// <summary>
            /// Keeps every AlertType number that satisfies the relation against filterValue. For
            /// example, with values 1, 2 and 3: LessThan 2 gives "1", NotEqualTo 2 gives "1,3", and
            /// GreaterThan 3 gives an In filter with an empty value.
            /// </summary>
            private string BuildAlertTypeFilter(Relation relation, int filterValue)
            {
                var alertTypes = new List<int>();
                foreach (var alertType in AlertTypes)
                {
                    switch (relation)
                    {
                        case Relation.NotEqualTo:
                            if (alertType != filterValue)
                            {
                                alertTypes.Add(alertType);
                            }

                            break;
                        case Relation.GreaterThan:
                            if (alertType > filterValue)
                            {
                                alertTypes.Add(alertType);
                            }

                            break;
                        case Relation.GreaterThanOrEqualTo:
                            if (alertType >= filterValue)
                            {
                                alertTypes.Add(alertType);
                            }

                            break;
                        case Relation.LessThan:
                            if (alertType < filterValue)
                            {
                                alertTypes.Add(alertType);
                            }

                            break;
                        case Relation.LessThanOrEqualTo:
                            if (alertType <= filterValue)
                            {
                                alertTypes.Add(alertType);
                            }

                            break;
                        // Any relation other than the five above throws, which ends the filter
                        // build.
                        default:
                            throw ExceptionFactory.InvalidFilterRelation(relation);
                    }
                }

                return BuildFilter(LogEntryType, In, string.Join(",", alertTypes), typeof(NagiosAlert.AlertType));
            }

            protected override string GetInternalName(IFilterCriteria filterCriteria)
            {
                if (filterCriteria.Name == "Alert Type")
                {
                    return LogEntryType;
                }

                return ActivityData.GetInternalName<NagiosAlert>(filterCriteria.Name);
            }

            protected override Type GetInternalType(IFilterCriteria filterCriteria)
            {
                if (filterCriteria.Name == "Alert Type")
                {
                    return typeof(NagiosAlert.AlertType);
                }

                return ActivityData.GetPropertyType<NagiosAlert>(filterCriteria.Name);
            }

            /// <summary>
            /// Enum.GetValues runs once at type initialization. Cast is deferred, so each foreach
            /// walks that same array again.
            /// </summary>
            private static readonly IEnumerable<int> AlertTypes = Enum.GetValues(typeof(NagiosAlert.AlertType)).Cast<int>();
        }
    }
}
