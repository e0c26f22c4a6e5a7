/*
 * Publishes events as outputs plus a Count output. Before that, it rewrites each event's category
 * and condition from internal values to display names using the service configuration. The rewrite
 * changes the Event objects in place, so the caller's collection holds display names afterwards.
 */
using System.Collections.Generic;
using Microsoft.SystemCenter.Orchestrator.Integration;

using Evmeto.IntegrationPack.Cisco.Pi.Activities.ActivityData;

namespace Evmeto.IntegrationPack.Cisco.Pi.Domain.Command
{
    public class EventPublisher : IPublisher
    {
        private readonly ICollection<Event> _events;
        private readonly IExecuteContext _ctx;

        public EventPublisher(ICollection<Event> events, IExecuteContext ctx)
        {
            _events = events;
            _ctx = ctx;
        }

        public void Publish(IActivityResponse response)
        {
            InternalToDisplayNames(_events);
            int count = response.PublishRange(_events);
            response.Publish("Count", count);
        }

        private void InternalToDisplayNames(IEnumerable<Event> events)
        {
            foreach (Event e in events)
            {
                e.Category.Value = _ctx.Service.Config.EventCategories.OutputDisplayNameFrom(e.Category.Value);
                e.Condition.Value = _ctx.Service.Config.EventConditions.OutputDisplayNameFrom(e.Condition.Value);
            }
        }
    }
}
