/*
 * Implements the alarm retrieval activity. Design declares device group, virtual domain (default
 * ROOT-DOMAIN), sort and limit inputs, list-browsed Category and Condition filters whose choices
 * come from configuration, and four date filters in local and UTC form. At run time
 * AlarmQueryBuilder translates display names and filter values into the service's internal names.
 * The service returns alarms, and AlarmPublisher converts Category and Condition values back to
 * display names before publishing them with a Count. The AlarmCategories and AlarmConditions maps
 * drive both directions of translation, so filter choices and published values use the same
 * display names.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using Evmeto.IntegrationPack.Cisco.Pi.Activities.ActivityData;
using Evmeto.IntegrationPack.Cisco.Pi.Service;
using Microsoft.SystemCenter.Orchestrator.Integration;

namespace Evmeto.IntegrationPack.Cisco.Pi.Domain.Command
{
    public class GetAlarmsCmd : ActivityCmdBase
    {
        #region ActivityCmdBase members

        protected override void DoDesign(IDesignContext ctx)
        {
            ctx.DesignInput("Device Group").AsString().NotRequired();
            ctx.DesignInput("Virtual Domain").AsString().WithDefaultValue("ROOT-DOMAIN").NotRequired();

            ctx.DesignInput("Sort By").AsString()
                .WithListBrowser(Alarm.SortFields)
                .WithDefaultValue(Alarm.SortFields.First())
                .NotRequired();

            ctx.DesignInput("Sort Order").AsString()
                .WithListBrowser(Strings.Display.SortOrderOptions.List)
                .WithDefaultValue("Ascending")
                .NotRequired();

            ctx.DesignInput("Max Results").AsInt32().WithDefaultValue(1000).NotRequired();

            ctx.DesignOutput("Count").AsNumber();
            ctx.DesignCorrelatedOutputs(typeof(Alarm));

            // The list choices are the configured display names.
            // AlarmQueryBuilder.GetInternalValue later translates the chosen one to its internal
            // name.
            ctx.DesignFilter("Category")
                .WithRelations(Relation.EqualTo | Relation.NotEqualTo | Relation.StartsWith | Relation.EndsWith | Relation.Contains | Relation.DoesNotContain)
                .WithListBrowser(ctx.Config.AlarmCategories.FilterDisplayNames);

            ctx.DesignFilter("Condition")
                .WithRelations(Relation.EqualTo | Relation.NotEqualTo | Relation.StartsWith | Relation.EndsWith | Relation.Contains | Relation.DoesNotContain)
                .WithListBrowser(ctx.Config.AlarmConditions.FilterDisplayNames);

            // Each date appears twice. The plain field is read as local time and converted to UTC.
            // The (UTC) field is sent unchanged. IsLocalDateTime in AlarmQueryBuilder must list
            // every date filter declared here.
            ctx.DesignFilter("Alarm Found At").WithRelations(Relation.LessThan | Relation.LessThanOrEqualTo | Relation.GreaterThan | Relation.GreaterThanOrEqualTo).WithDateTimeBrowser();
            ctx.DesignFilter("Alarm Found At (UTC)").WithRelations(Relation.LessThan | Relation.LessThanOrEqualTo | Relation.GreaterThan | Relation.GreaterThanOrEqualTo).WithDateTimeBrowser();
            ctx.DesignFilter("Last Updated At").WithRelations(Relation.LessThan | Relation.LessThanOrEqualTo | Relation.GreaterThan | Relation.GreaterThanOrEqualTo).WithDateTimeBrowser();
            ctx.DesignFilter("Last Updated At (UTC)").WithRelations(Relation.LessThan | Relation.LessThanOrEqualTo | Relation.GreaterThan | Relation.GreaterThanOrEqualTo).WithDateTimeBrowser();
        }

        protected override void Validate(IExecuteContext ctx)
        {
            if (ctx.ContainsInput("Max Results"))
            {
                ValidateMinValue("Max Results", ctx, 1);
            }
        }

        protected override IPublisher DoExecute(IExecuteContext ctx)
        {
            var query = AlarmQueryBuilder.Build(ctx);

            // The context is handed on so the publisher can reach the service configuration for
            // the reverse name mapping.
            return new AlarmPublisher(ctx.Service.GetAlarms(query), ctx);
        }
        #endregion
    }

    /// <summary>
    /// Builds the Alarm Query
    /// </summary>
    public class AlarmQueryBuilder : QueryBuilder
    {
        public AlarmQueryBuilder(IExecuteContext ctx) : base(ctx) { }

        /// <summary>
        /// Sort fields also pass through here. So if Category or Condition were chosen as the sort
        /// field, the sort would also target the inner value.
        /// </summary>
        protected override string GetInternalName(string displayName)
        {
            var name = ActivityData.GetInternalName<Alarm>(displayName);

            // If we're filtering on a non-text field, need to filter on the inner "value"
            if (displayName == "Category" || displayName == "Condition")
            {
                // Example: if Category's internal name is N, the filter targets "N.value".
                return string.Format(CultureInfo.InvariantCulture, "{0}.value", name);
            }

            return name;
        }

        /// <summary>
        /// Category and Condition values are looked up as display names in the configured maps and
        /// replaced by their internal names. All other filters fall back to the type-based
        /// conversion in QueryBuilder.
        /// </summary>
        protected override string GetInternalValue(IFilterCriteria filterCriteria)
        {
            switch (filterCriteria.Name)
            {
                case "Category":
                    return Ctx.Service.Config.AlarmCategories.InternalNameFrom(filterCriteria.Value.AsString());

                case "Condition":
                    return Ctx.Service.Config.AlarmConditions.InternalNameFrom(filterCriteria.Value.AsString());
            }

            return base.GetInternalValue(filterCriteria);
        }

        /// <summary>
        /// Only the four date filters declared in DoDesign are accepted. Any other name reaching
        /// this method throws InvalidDateTimeField, so a new DateTime filter must be added here as
        /// well.
        /// </summary>
        protected override bool IsLocalDateTime(string displayName)
        {
            switch (displayName)
            {
                case "Alarm Found At":
                case "Last Updated At":
                    return true;

                case "Alarm Found At (UTC)":
                case "Last Updated At (UTC)":
                    return false;

                default:
                    throw ExceptionFactory.InvalidDateTimeField(displayName);
            }
        }

        protected override Type GetInternalType(string displayName)
        {
            return ActivityData.GetPropertyType<Alarm>(displayName);
        }

        /// <summary>
        /// Creates a builder over the context and returns its finished query in one call.
        /// </summary>
        public static Query Build(IExecuteContext ctx)
        {
            var builder = new AlarmQueryBuilder(ctx);

            return builder.BuildQuery();
        }
    }

    /// <summary>
    /// Handles Cisco Pi publishing for Alarm.
    /// </summary>
    public class AlarmPublisher : IPublisher
    {
        private readonly ICollection<Alarm> _alarms;
        private readonly IExecuteContext _ctx;

        public AlarmPublisher(ICollection<Alarm> alarms, IExecuteContext ctx)
        {
            _alarms = alarms;
            _ctx = ctx;
        }

        /// <summary>
        /// Names are converted in place before PublishRange. The published records therefore carry
        /// display names, and the alarm objects in the held collection are themselves changed.
        /// </summary>
        public void Publish(IActivityResponse response)
        {
            InternalToDisplayNames(_alarms);

            var count = response.PublishRange(_alarms);
            response.Publish("Count", count);
        }

        /// <summary>
        /// Each alarm's Category.Value and Condition.Value are replaced by the configured output
        /// display names for their internal values.
        /// </summary>
        private void InternalToDisplayNames(IEnumerable<Alarm> alarms)
        {
            foreach (var alarm in alarms)
            {
                alarm.Category.Value = _ctx.Service.Config.AlarmCategories.OutputDisplayNameFrom(alarm.Category.Value);
                alarm.Condition.Value = _ctx.Service.Config.AlarmConditions.OutputDisplayNameFrom(alarm.Condition.Value);
            }
        }
    }
}
