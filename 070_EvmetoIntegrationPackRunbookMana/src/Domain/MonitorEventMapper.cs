/*
 * Queries Orchestrator for events created after a stored time and maps each to EventData through
 * the paging base class. LastDateTimeQueried is public and settable, and the query reads it when
 * the query is built.
 */
using System;
using System.Data.Services.Client;
using System.Linq;
using Evmeto.IntegrationPack.RunbookManagement.Data;
using Evmeto.IntegrationPack.RunbookManagement.SCOService;

namespace Evmeto.IntegrationPack.RunbookManagement.Domain
{
    public class MonitorEventMapper : OrchestratorMapperBase<Event, EventData>
    {
        public DateTime LastDateTimeQueried { get; set; }

        public MonitorEventMapper(OrchestratorContext context, DateTime lastDateTimeQueried)
            : base(context)
        {
            LastDateTimeQueried = lastDateTimeQueried;
        }

        protected override EventData CreateDataTransferObject(Event source)
        {
            return new EventData(source);
        }

        protected override DataServiceQuery<Event> GetQuery(OrchestratorContext context)
        {
            // The comparison is strict, so an event created exactly at LastDateTimeQueried is
            // excluded. ToUniversalTime treats a time of Unspecified kind as local.
            return context.Events
                .Where(evt => evt.CreationTime > LastDateTimeQueried.ToUniversalTime()) as DataServiceQuery<Event>;
        }
    }
}
