/*
 * Declares the portal operations that read services, offerings and folders, fetch and update
 * requests, and record request history. Each method returns the types from the Data namespace.
 */
#region

using System.Collections.Generic;
using Evmeto.AutomationPortal.Core.Data;

#endregion

namespace Evmeto.AutomationPortal.Core.Domain
{
    public interface IAutomationPortalService
    {
        AutomationPortalServiceConfig           Config { get; }
        List<Service>                           GetServices();
        List<OfferingOrFolder>                  GetOfferings();
        /// <summary>
        /// Returns OfferingOrFolder entries, while lookup by folder returns plain Offering items
        /// without OfferingType.
        /// </summary>
        List<OfferingOrFolder>                  GetOfferingsByServiceId(int serviceId);
        List<Offering>                          GetOfferingsByFolderId(int folderId);
        List<OfferingFolder>                    GetOfferingFolders(int serviceId);
        OfferingDetails                         GetOfferingDetails(int offeringId);
        RequestDetails                          GetRequest(int requestId, bool includeSecureData);
        /// <summary>
        /// The caller supplies filters, a sort key, the sort direction and a maximum count.
        /// </summary>
        List<Request>                           GetRequests(IList<Filter> filters, string orderBy, bool ascending, int limit);
        Request                                 UpdateRequest(int requestId, UpdateRequestResource updateRequestResource);
        RequestHistory                          CreateRequestHistory(NewRequestHistoryResource newRequestHistoryResource);
    }
}
