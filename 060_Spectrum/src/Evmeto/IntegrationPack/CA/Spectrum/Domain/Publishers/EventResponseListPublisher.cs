/*
 * Publishes a single value, Event Id, taken from the first entry of the event response list it was
 * given; later entries are not published.
 */
using Microsoft.SystemCenter.Orchestrator.Integration;

namespace Evmeto.IntegrationPack.CA.Spectrum.Domain.Publishers
{
    public class EventResponseListPublisher : IActivityPublisher
    {
        private readonly eventresponselist _eventResponseList;

        public EventResponseListPublisher(eventresponselist eventResponseList)
        {
            _eventResponseList = eventResponseList;
        }

        public void Publish(IActivityResponse response)
        {
            string alarmId = _eventResponseList.eventresponse[0].id;
            response.Publish("Event Id", alarmId);
        }
    }
}
