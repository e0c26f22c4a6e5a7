/*
 * Lists event types by deserializing the event types file at the host system's path on each
 * GetItems call; nothing is cached.
 */
using Evmeto.IntegrationPack.CA.Spectrum.Data;
using System.Collections.Generic;

namespace Evmeto.IntegrationPack.CA.Spectrum.Domain.Providers
{
    public class EventTypeProvider : IListProvider<EventType>
    {
        public IEnumerable<EventType> GetItems()
        {
            return EventTypeSerializer.DeserializeEventTypes(HostSystem.GetEventTypesFilePath).Types;
        }
    }
}
