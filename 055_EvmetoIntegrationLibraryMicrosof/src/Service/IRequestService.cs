/*
 * Incident operations: totalling an incident's time, closing it with a status and resolution
 * fields, and checking a record's move to a new state and status.
 */
using System.Collections.Generic;

namespace Evmeto.IntegrationLibrary.Microsoft.Dynamics.Service
{
    public interface IRequestService
    {
        long CalculateTotalIncidentTime(string incidentId);
        void CloseIncident(string incidentId, string status, Dictionary<string, object> incidentResolution);
        bool IsValidStateTransition(string entity, string recordId, string newState, int newStatus);
    }
}
