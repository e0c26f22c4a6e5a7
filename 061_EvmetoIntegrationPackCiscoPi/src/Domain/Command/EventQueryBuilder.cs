/*
 * Adapts the shared query builder to Event records. It maps filter display names to Event's
 * internal property names and types, turns category and condition values into internal names from
 * the service configuration, and says which date fields are local time. Build is used by both the
 * one-off event query and the event monitor.
 */
using System.Globalization;

using Microsoft.SystemCenter.Orchestrator.Integration;
using Evmeto.IntegrationPack.Cisco.Pi.Activities.ActivityData;

namespace Evmeto.IntegrationPack.Cisco.Pi.Domain.Command
{
    public class EventQueryBuilder : QueryBuilder
    {
        public EventQueryBuilder(IExecuteContext ctx) : base(ctx)
        {
        }

        protected override string GetInternalName(string displayName)
        {
            var name = ActivityData.GetInternalName<Event>(displayName);

            // Category and Condition are matched on their nested value, so an internal name N
            // becomes "N.value".
            if (displayName == "Category" || displayName == "Condition")
            {
                return string.Format(CultureInfo.InvariantCulture, "{0}.value", name);
            }

            return name;
        }

        protected override string GetInternalValue(IFilterCriteria filterCriteria)
        {
            switch (filterCriteria.Name)
            {
                case "Category":
                    return Ctx.Service.Config.EventCategories.InternalNameFrom(filterCriteria.Value.AsString());

                case "Condition":
                    return Ctx.Service.Config.EventConditions.InternalNameFrom(filterCriteria.Value.AsString());
            }

            // Filters other than Category and Condition keep the base conversion of their values.
            return base.GetInternalValue(filterCriteria);
        }

        protected override bool IsLocalDateTime(string displayName)
        {
            switch (displayName)
            {
                case "Event Found At":
                    return true;

                case "Event Found At (UTC)":
                    return false;

                default:
                    // Only the two Event Found At fields are dates here; any other name passed in
                    // throws.
                    throw ExceptionFactory.InvalidDateTimeField(displayName);
            }
        }

        protected override System.Type GetInternalType(string displayName)
        {
            return ActivityData.GetPropertyType<Event>(displayName);
        }

        public static Service.Query Build(IExecuteContext ctx)
        {
            EventQueryBuilder builder = new EventQueryBuilder(ctx);

            return builder.BuildQuery();
        }
    }
}
