/*
 * Query surface of the service: each of the four record kinds has an overload that takes no
 * arguments and one that takes a Query, and the service also exposes its configuration.
 */
using Evmeto.IntegrationPack.Cisco.Pi.Activities.ActivityData;
using System.Collections.Generic;

namespace Evmeto.IntegrationPack.Cisco.Pi.Service
{
    public interface ICiscoPiService
    {
        ICollection<Event> GetEvents();

        ICollection<Event> GetEvents(Query query);

        ICollection<Device> GetDevices();

        ICollection<Device> GetDevices(Query query);

        ICollection<Alarm> GetAlarms();

        ICollection<Alarm> GetAlarms(Query query);

        ICollection<AccessPointDetails> GetAccessPointDetails();

        ICollection<AccessPointDetails> GetAccessPointDetails(Query query);

        CiscoPiServiceConfig Config { get; }
    }
}
