/*
 * Sends specialised incident and state requests through the organization service of the owning
 * DynamicsService, so they share its connection and error reporting. Each method builds one SDK
 * request from string ids and values, runs it, and unpacks the typed response. String ids go
 * through the Guid constructor, so a malformed id throws before any request is sent.
 */
using System;
using System.Collections.Generic;
using Evmeto.IntegrationLibrary.Microsoft.Dynamics.Service.Data;
using Microsoft.Crm.Sdk.Messages;
using Microsoft.Xrm.Sdk;

namespace Evmeto.IntegrationLibrary.Microsoft.Dynamics.Service
{
    public class RequestService : IRequestService
    {
        private readonly DynamicsService _svc;

        public RequestService(DynamicsService svc)
        {
            _svc = svc;
        }

        public void CloseIncident(string incidentId, string status, Dictionary<string, object> resolution)
        {
            // Writes into the caller's dictionary, overwriting any existing incidentid, so the
            // resolution record is linked to the incident being closed.
            resolution["incidentid"] = new EntityReference("incident", new Guid(incidentId));
            // The resolution is sent as an incidentresolution record, and the status text is
            // converted to a numeric status code through Incident.StatusCode.
            var request = new CloseIncidentRequest
            {
                IncidentResolution = new EntityInputRec("incidentresolution", resolution),
                Status = new OptionSetValue((int) Incident.StatusCode(status))
            };

            Execute(request);
        }

        public bool IsValidStateTransition(string entity, string recordId, string newState, int newStatus)
        {
            var request = new IsValidStateTransitionRequest
            {
                Entity = new EntityReference(entity, new Guid(recordId)),
                NewState = newState,
                NewStatus = newStatus
            };

            // The cast yields null when the response is null, which the next check reports as a
            // service exception.
            var res = (IsValidStateTransitionResponse) Execute(request);
            if (res == null) throw new DynamicsServiceException("Invalid IsValidStateTransitionResponse");

            return res.IsValid;
        }

        public long CalculateTotalIncidentTime(string incidentId)
        {
            var request = new CalculateTotalTimeIncidentRequest {IncidentId = new Guid(incidentId)};
            var res = (CalculateTotalTimeIncidentResponse) Execute(request);
            if (res == null) throw new DynamicsServiceException("Invalid CalculateTotalTimeIncidentResponse");

            // Returns the incident's total time as given by the service response.
            return res.TotalTime;
        }

        private OrganizationResponse Execute(OrganizationRequest request)
        {
            // Reads OrgSvc on every call, which creates the shared connection if this is the first
            // use.
            return _svc.OrgSvc.Execute(request);
        }
    }
}
