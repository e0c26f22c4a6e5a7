using System;
using System.Collections.Generic;
using System.Linq;
using System.Net.Http;
using Evmeto.AutomationPortal.Core.Data;
using Evmeto.AutomationPortal.Core.Internal.Extensions;
using Flurl.Http;

namespace Evmeto.AutomationPortal.Core.Internal
{
    /// <summary>
    /// requests: get (with or without secure data), list, create, update, approve, reject, delete,
    /// and the attachment and history listings of one request.
    /// </summary>
    public sealed class AutomationRequestClient : ResourceClientBase<AutomationRequest>, IAutomationRequestClient
    {
        /// <summary>
        /// Kept so the per-request attachment and history clients can be built on the same HTTP
        /// client and authenticator.
        /// </summary>
        private readonly IFlurlClient _serviceClient;
        private readonly IAuthenticator _authenticator;

        public AutomationRequestClient(IFlurlClient serviceClient, IAuthenticator authenticator)
            : base(serviceClient, authenticator, "requests")
        {
            _serviceClient = serviceClient;
            _authenticator = authenticator;
        }

        public AutomationRequest Get(int requestId, bool includeSecureData = false) =>
            Run(() => InternalGet(requestId, r => r.SetQueryParam("secureData", includeSecureData)));

        public List<AutomationRequest> List(Action<ListOptions> options = null) =>
            Run(() => InternalList(r => r.WithListOptions(options)));

        public AutomationRequest Create(CreateRequestData data) => Run(() => InternalSend(HttpMethod.Post, data));

        public AutomationRequest Update(int requestId, UpdateRequestData data) => Run(() => InternalSend(HttpMethod.Put, data, requestId));

        /// <summary>
        /// Approve posts an empty JSON object, so the call always carries a JSON body.
        /// </summary>
        public AutomationRequest Approve(int requestId) => Run(() => InternalSend(HttpMethod.Post, new { }, requestId, "approve"));

        public AutomationRequest Reject(int requestId, string reason) =>
            Run(() => InternalSend(HttpMethod.Post, new { reason }, requestId, "reject"));

        /// <summary>
        /// The result is discarded; the true value only satisfies Run&lt;T&gt;.
        /// </summary>
        public void Delete(int requestId, bool purge) => Run(async () => { await InternalDelete(requestId, new { purge }); return true; });

        public IListRequestAttachmentClient Attachments(int requestId) => new ListRequestAttachmentClient(_serviceClient, _authenticator, requestId);

        public IListAutomationRequestHistoryClient History(int requestId) => new ListAutomationRequestHistoryClient(_serviceClient, _authenticator, requestId);
    }

    public sealed class RequestAttachmentClient : ResourceClientBase<AutomationAttachment>, IRequestAttachmentClient
    {
        public RequestAttachmentClient(IFlurlClient serviceClient, IAuthenticator authenticator)
            : base(serviceClient, authenticator, "attachments")
        {
        }

        public AutomationAttachment Get(int attachmentId) => Run(() => InternalGet(attachmentId));

        public void Delete(int attachmentId) => Run(async () => { await InternalDelete(attachmentId); return true; });
    }

    public sealed class RequestHistoryClient : ResourceClientBase<AutomationRequestHistory>, IRequestHistoryClient
    {
        public RequestHistoryClient(IFlurlClient serviceClient, IAuthenticator authenticator)
            : base(serviceClient, authenticator, "requests", "history")
        {
        }

        public AutomationRequestHistory Create(CreateRequestHistory data) => Run(() => InternalSend(HttpMethod.Post, data));
    }

    public sealed class AutomationServiceClient : ResourceClientBase<AutomationService>, IAutomationServiceClient
    {
        public AutomationServiceClient(IFlurlClient serviceClient, IAuthenticator authenticator)
            : base(serviceClient, authenticator, "services")
        {
        }

        public AutomationService Get(int serviceId) => Run(() => InternalGet(serviceId));

        /// <summary>
        /// The service whose name equals the given one; AutomationServiceNotFoundException when none.
        /// </summary>
        public AutomationService Get(string name)
        {
            // Lists every page that matches the name filter and takes the first item when several
            // match.
            return List(o => o.Filters.Add("filter.name.eq", name)).FirstOrDefault()
                ?? throw new AutomationServiceNotFoundException($"A resource of type Service with the specified name '{name}' was not found.");
        }

        public List<AutomationService> List(Action<ListOptions> options = null) => Run(() => InternalList(r => r.WithListOptions(options)));
    }

    public sealed class ServiceFolderClient : ResourceClientBase<AutomationFolder>, IServiceFolderClient
    {
        public ServiceFolderClient(IFlurlClient serviceClient, IAuthenticator authenticator)
            : base(serviceClient, authenticator, "offeringFolders")
        {
        }

        public AutomationFolder Get(int serviceId, string name)
        {
            return List(o =>
                {
                    // Both filters go in one query, so a folder must match the service and the
                    // name together.
                    o.Filters.Add("filter.serviceId.eq", serviceId);
                    o.Filters.Add("filter.name.eq", name);
                }).FirstOrDefault()
                ?? throw new AutomationFolderNotFoundException($"A resource of type Folder with the specified name '{name}' was not found.");
        }

        public List<AutomationFolder> List(Action<ListOptions> options = null) => Run(() => InternalList(r => r.WithListOptions(options)));
    }

    public sealed class AutomationOfferingClient : ResourceClientBase<AutomationOffering>, IAutomationOfferingClient
    {
        public AutomationOfferingClient(IFlurlClient serviceClient, IAuthenticator authenticator)
            : base(serviceClient, authenticator, "offerings")
        {
        }

        public AutomationOffering Get(int offeringId) => Run(() => InternalGet(offeringId));

        public List<AutomationOffering> List(Action<ListOptions> options = null) => Run(() => InternalList(r => r.WithListOptions(options)));
    }
}
