/*
 * Declares the operations on alerts, alert notes, alert types, resources and users, and exposes
 * the service's configuration read-only. Lookups take a query object, and the resource, alert and
 * alert-note queries also have an overload that adds a PageRequestInfo.
 */
using System.Collections.Generic;
using Evmeto.IntegrationLibrary.Vmware.Vrops.Model;

namespace Evmeto.IntegrationLibrary.Vmware.Vrops.Service
{
    public interface IVropsService
    {
        VropsServiceConfiguration Configuration { get; }

        string AddAlertNote(string alertId, string note);
        /// <summary>
        /// The alert IDs are passed as a batch; userAccountId is optional and defaults to null.
        /// </summary>
        void AssignAlerts(IList<string> alertIds, string userAccountId = null);
        void CancelAlerts(IList<string> alertIds);
        /// <summary>
        /// ignoreLegacy defaults to false.
        /// </summary>
        IList<VropsAlertType> GetAlertTypes(bool ignoreLegacy = false);
        IList<VropsResource> GetResources(ResourceQuery query);
        IList<VropsResource> GetResources(ResourceQuery query, PageRequestInfo pageRequestInfo);
        IList<VropsUser> GetUsers(UserQuery query);
        IList<VropsAlert> QueryAlerts(AlertQuery query);
        IList<VropsAlert> QueryAlerts(AlertQuery query, PageRequestInfo pageRequestInfo);
        IList<VropsAlertNote> QueryAlertNotes(AlertNoteQuery query);
        IList<VropsAlertNote> QueryAlertNotes(AlertNoteQuery query, PageRequestInfo pageRequestInfo);
        void ReleaseAlertsOwner(IList<string> alertIds);
        void RemoveAlertNote(string alertId, string noteId);
        /// <summary>
        /// Takes a list of alert IDs and a duration in minutes.
        /// </summary>
        void SuspendAlert(IList<string> alertId, int minutes);
    }
}
