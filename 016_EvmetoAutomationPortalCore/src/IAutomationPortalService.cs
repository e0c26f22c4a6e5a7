using System;
using System.Collections.Generic;
using Evmeto.AutomationPortal.Core.Data;

namespace Evmeto.AutomationPortal.Core
{
    /// <summary>
    /// The portal API by resource: requests (with their attachments and history), attachments,
    /// request history, services, service folders and offerings.
    /// </summary>
    public interface IAutomationPortalService : IDisposable
    {
        IAutomationRequestClient Requests { get; }
        IRequestAttachmentClient Attachments { get; }
        IRequestHistoryClient RequestHistory { get; }
        IAutomationServiceClient Services { get; }
        IServiceFolderClient ServiceFolders { get; }
        IAutomationOfferingClient Offerings { get; }
    }

    public interface IAutomationRequestClient
    {
        /// <summary>
        /// Secure data is left out unless asked for.
        /// </summary>
        AutomationRequest Get(int requestId, bool includeSecureData = false);
        /// <summary>
        /// Without options every page is fetched; a limit set in the options caps the count.
        /// </summary>
        List<AutomationRequest> List(Action<ListOptions> options = null);
        AutomationRequest Create(CreateRequestData data);
        AutomationRequest Update(int requestId, UpdateRequestData data);
        AutomationRequest Approve(int requestId);
        AutomationRequest Reject(int requestId, string reason);
        /// <summary>
        /// purge is sent in the body of the DELETE.
        /// </summary>
        void Delete(int requestId, bool purge);
        /// <summary>
        /// Each call returns a new client scoped to that one request.
        /// </summary>
        IListRequestAttachmentClient Attachments(int requestId);
        IListAutomationRequestHistoryClient History(int requestId);
    }

    public interface IRequestAttachmentClient
    {
        AutomationAttachment Get(int attachmentId);
        void Delete(int attachmentId);
    }

    public interface IRequestHistoryClient
    {
        AutomationRequestHistory Create(CreateRequestHistory data);
    }

    public interface IListAutomationRequestHistoryClient
    {
        IList<AutomationRequestHistoryData> List(ListOptions options = null);
        IList<AutomationRequestHistoryData> List(Action<ListOptions> options);
    }

    public interface IAutomationServiceClient
    {
        AutomationService Get(int serviceId);
        /// <summary>
        /// Exact name match; throws AutomationServiceNotFoundException when none is found.
        /// </summary>
        AutomationService Get(string name);
        List<AutomationService> List(Action<ListOptions> options = null);
    }

    public interface IServiceFolderClient
    {
        /// <summary>
        /// Needs both the service and the exact name to match; throws
        /// AutomationFolderNotFoundException when none is found.
        /// </summary>
        AutomationFolder Get(int serviceId, string name);
        List<AutomationFolder> List(Action<ListOptions> options = null);
    }

    public interface IAutomationOfferingClient
    {
        AutomationOffering Get(int offeringId);
        List<AutomationOffering> List(Action<ListOptions> options = null);
    }
}
