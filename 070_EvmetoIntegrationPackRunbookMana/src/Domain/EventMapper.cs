/*
 * Fetches Orchestrator events through the paging base mapper and turns each into an EventData,
 * narrowing the server query with the supplied filters. The base class calls GetQuery, which
 * returns the bare Events set when there are no filters. Otherwise BuildDataServiceQuery chains
 * one Where clause per usable filter, so several filters combine as a logical AND. EventFilter
 * turns one filter into an expression tree, which the data service client translates into the
 * request.
 */
using Evmeto.IntegrationPack.RunbookManagement.Data;
using Evmeto.IntegrationPack.RunbookManagement.SCOService;
using System;
using System.Collections.Generic;
using System.Data.Services.Client;
using System.Linq;
using System.Linq.Expressions;

namespace Evmeto.IntegrationPack.RunbookManagement.Domain
{
    public class EventMapper : OrchestratorMapperBase<Event, EventData>
    {
        private readonly IEnumerable<ServerFilter> _serverFilters;

        public EventMapper(
            OrchestratorContext context,
            IEnumerable<ServerFilter> serverFilters)
            : base(context)
        {
            _serverFilters = serverFilters;
        }

        protected override EventData CreateDataTransferObject(Event source)
        {
            return new EventData(source);
        }

        protected override DataServiceQuery<Event> GetQuery(OrchestratorContext context)
        {
            return !_serverFilters.Any()
                ? context.Events
                : BuildDataServiceQuery(context);
        }
        
        private DataServiceQuery<Event> BuildDataServiceQuery(OrchestratorContext context)
        {
            var dsq = context.Events;

            foreach (var filter in _serverFilters)
            {
                // A filter with an empty name or a null value is skipped without error, so it
                // never reaches EventFilter.
                if (!string.IsNullOrEmpty(filter.Name) && filter.Value != null)
                {
                    dsq = dsq.Where(EventFilter(filter)) as DataServiceQuery<Event>;
                }
            }

            return dsq;
        }

        private static Expression<Func<Event, bool>> EventFilter(ServerFilter filter)
        {
            var value = GetFilterValue(filter);

            // Only Event ID, Event Type and Summary with Eq or Ne are handled, and the when guards
            // choose the operator. For example, Event Type with Ne gives ev.Type != value. Any
            // other name or operator falls through to the ArgumentException.
            switch (filter.Name)
            {
                case "Event ID" when filter.Op == ServerFilter.Operator.Eq:
                    // The value must be text that Guid.Parse accepts. Otherwise a FormatException
                    // is thrown.
                    return ev => ev.Id == Guid.Parse(value);
                case "Event Type" when filter.Op == ServerFilter.Operator.Eq:
                    return ev => ev.Type == value;
                case "Summary" when filter.Op == ServerFilter.Operator.Eq:
                    return ev => ev.Summary == value;
                case "Event ID" when filter.Op == ServerFilter.Operator.Ne:
                    return ev => ev.Id != Guid.Parse(value);
                case "Event Type" when filter.Op == ServerFilter.Operator.Ne:
                    return ev => ev.Type != value;
                case "Summary" when filter.Op == ServerFilter.Operator.Ne:
                    return ev => ev.Summary != value;
            }

            throw new ArgumentException($"Filter {filter.Name} with operator {filter.Op} is not supported.");
        }

        private static string GetFilterValue(ServerFilter filter)
        {
            // This is a direct cast, so a Value that is not a string throws InvalidCastException
            // here.
            return (string) filter.Value;
        }
    }
}
