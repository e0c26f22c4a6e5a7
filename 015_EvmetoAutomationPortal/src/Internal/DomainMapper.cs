/*
 * Wraps a portal service client and turns its raw data objects into the domain types callers get
 * back, by calling Map() on each result. The client is built lazily on first use, with an
 * authenticator chosen from the settings, so a bad authentication setup fails on the first call
 * rather than in the constructor. Reject and update calls share a guard: it reads the request
 * first and throws when the portal says a rejection reason is required and none is given.
 * Name-based offering lookups resolve the service, then the folder if one is named, then an active
 * offering, and then fetch that offering by id.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using Evmeto.AutomationPortal.Core;
using Evmeto.AutomationPortal.Core.Data;
using Evmeto.IntegrationModule.Common.Extensions;

namespace Evmeto.AutomationPortal.Internal
{
    /// <summary>
    /// Deriving from MarshalByRefObject lets code in another application domain call an instance
    /// through a proxy by reference instead of receiving a copy.
    /// </summary>
    public sealed class DomainMapper : MarshalByRefObject
    {
        /// <summary>
        /// Lazy&lt;T&gt; in its default mode builds the client once even under concurrent first
        /// calls. If the factory throws, it caches that exception and throws it again on every
        /// later access.
        /// </summary>
        private readonly Lazy<IAutomationPortalService> _service;

        public DomainMapper(AutomationPortalSettings settings)
        {
            // Only the settings reference is captured here; nothing is checked or connected until
            // PortalService is first read.
            _service = new Lazy<IAutomationPortalService>(() =>
            {
                return CreatePortalService(settings);
            });
        }

        private IAutomationPortalService PortalService => _service.Value;

        public AutomationRequest ApproveRequest(int requestId)
        {
            return PortalService.Requests.Approve(requestId).Map();
        }

        /// <summary>
        /// The offering is loaded and mapped so the builder can turn the caller's Hashtable of
        /// values and the external id into request creation data.
        /// </summary>
        public AutomationRequest CreateRequest(int offeringId, Hashtable values, string externalId = "")
        {
            var offering = PortalService.Offerings.Get(offeringId).Map();

            var factory = new CreateRequestDataBuilder(offering);
            var data = factory.BuildData(values, externalId);
            return PortalService.Requests.Create(data).Map();
        }

        public AutomationRequest CreateRequest(string serviceName, string folderName, string offeringName, Hashtable values, string externalId = "")
        {
            var offering = GetOfferingByName(serviceName, folderName, offeringName)
                .Map();

            var factory = new CreateRequestDataBuilder(offering);
            var data = factory.BuildData(values, externalId);

            return PortalService.Requests.Create(data).Map();
        }

        public AutomationRequestHistory CreateRequestHistory(int requestId, string action)
        {
            var data = new CreateRequestHistoryData()
            {
                RequestId = requestId,
                Action = action
            };

            return PortalService.RequestHistory.Create(data).Map();
        }

        /// <summary>
        /// The mandatory-reason check costs an extra read of the request, so it only runs when
        /// reason is null or empty. Example: with reason null and MustSetRejectReason true,
        /// RejectReasonRequiredException is thrown before Reject runs; with it false, Reject
        /// receives an empty string.
        /// </summary>
        public AutomationRequest DenyRequest(int requestId, string reason = null)
        {
            if (reason.IsNullOrEmpty() && IsRejectReasonMandatory(requestId))
            {
                throw ExceptionFactory.RejectReasonRequest(requestId);
            }

            return PortalService.Requests
                .Reject(requestId, reason ?? string.Empty)
                .Map();
        }

        public AutomationAttachment GetAttachment(int attachmentId)
        {
            return PortalService.Attachments.Get(attachmentId).Map();
        }

        /// <summary>
        /// Content is decoded as Base64, so text that is not valid Base64 makes
        /// Convert.FromBase64String throw FormatException.
        /// </summary>
        public byte[] GetAttachmentContent(int attachmentId)
        {
            var attachment = PortalService.Attachments.Get(attachmentId);
            return Convert.FromBase64String(attachment.Content);
        }

        public AutomationOffering GetOffering(int id)
        {
            return PortalService.Offerings.Get(id).Map();
        }

        public AutomationOffering GetOffering(string serviceName, string folderName, string offeringName)
        {
            return GetOfferingByName(serviceName, folderName, offeringName).Map();
        }
        
        public AutomationRequest GetRequest(int requestId, bool includeSecureData = false)
        {
            return PortalService.Requests.Get(requestId, includeSecureData).Map();
        }

        /// <summary>
        /// The raw Data is cast to IEnumerable&lt;RequestDataOutputData&gt; before mapping, so data
        /// of any other runtime type fails with InvalidCastException.
        /// </summary>
        public Hashtable GetRequestData(int requestId, bool includeSecureData = false)
        {
            return RequestDataOutputMapper.Map((IEnumerable<RequestDataOutputData>)PortalService.Requests.Get(requestId, includeSecureData).Data);
        }

        public AutomationService GetService(string name)
        {
            return PortalService.Services.Get(name).Map();
        }

        public AutomationService GetService(int id)
        {
            return PortalService.Services.Get(id).Map();
        }

        /// <summary>
        /// A null request from Get counts as not needing a reason, through the null-conditional
        /// access and the false fallback.
        /// </summary>
        public bool IsRejectReasonMandatory(int requestId)
        {
            return PortalService.Requests.Get(requestId)
                ?.MustSetRejectReason ?? false;
        }

        /// <summary>
        /// ToArray runs the whole listing here, so callers get a fixed array rather than a lazy
        /// sequence still tied to the client.
        /// </summary>
        public AutomationAttachment[] ListAttachments(int requestId, ListOptions options)
        {
            var attachments = PortalService.Requests.Attachments(requestId)
                .List(options)
                .Select(x => x.Map())
                .ToArray();

            return attachments;
        }

        public AutomationOffering[] ListOfferings(ListOptions options)
        {
            var offeringTasks = PortalService.Offerings
                .List(options)
                .Select(x => x.Map())
                .ToArray();

            return offeringTasks;
        }

        public AutomationRequestHistory[] ListRequestHistory(int requestId, ListOptions options)
        {
            var history = PortalService.Requests.History(requestId)
                .List(options)
                .Select(x => x.Map())
                .ToArray();

            return history;
        }

        public AutomationRequest[] ListRequests(ListOptions options)
        {
            var requests = PortalService.Requests
                .List(options)
                .Select(x => x.Map())
                .ToArray();

            return requests;
        }

        public AutomationService[] ListServices(ListOptions options)
        {
            var services = PortalService.Services
                .List(options)
                .Select(x => x.Map())
                .ToArray();

            return services;
        }

        public void RemoveAttachment(int attachmentId)
        {
            PortalService.Attachments.Delete(attachmentId);
        }

        public void RemoveRequest(int requestId, bool purge)
        {
            PortalService.Requests.Delete(requestId, purge);
        }
        
        /// <summary>
        /// The state is matched case-insensitively, so rejected also counts, and a null State never
        /// matches. Because of the short-circuit order, the request is only read when the state is
        /// Rejected and StateReason is null or empty.
        /// </summary>
        public AutomationRequest UpdateRequest(int requestId, UpdateRequestData data)
        {
            if ("Rejected".Equals(data.State, StringComparison.OrdinalIgnoreCase) && 
                data.StateReason.IsNullOrEmpty() && 
                IsRejectReasonMandatory(requestId))
            {
                throw ExceptionFactory.RejectReasonRequest(requestId);
            }

            return PortalService.Requests
                .Update(requestId, data.Map())
                .Map();
        }

        private static AutomationPortalService CreatePortalService(AutomationPortalSettings settings)
        {
            var authenticator = CreateAuthenticator(settings);
            var result = new AutomationPortalService(settings, authenticator);
            return result;
        }

        /// <summary>
        /// A non-blank ClientId selects ConfidentialAuthenticator even when a username is also set.
        /// Failing that, a non-blank Username or UseDefaultCredentials selects
        /// WindowsAuthenticator. With none of these the throw surfaces through the lazy client on
        /// first use.
        /// </summary>
        private static IAuthenticator CreateAuthenticator(AutomationPortalSettings settings)
        {
            if (!string.IsNullOrWhiteSpace(settings.ClientId))
            {
                return new ConfidentialAuthenticator(settings);
            }

            if (!string.IsNullOrWhiteSpace(settings.Username) || settings.UseDefaultCredentials)
            {
                return new WindowsAuthenticator();
            }

            throw new InvalidOperationException($"No valid authentication configuration was provided.");
        }

        /// <summary>
        /// The listed offering supplies only its Id; the returned object comes from a separate Get
        /// by that id. If several offerings match, FirstOrDefault takes the first one the listing
        /// returns.
        /// </summary>
        private AutomationOfferingData GetOfferingByName(string serviceName, string folderName, string offeringName)
        {
            var service = PortalService.Services.Get(serviceName);

            var offering = PortalService.Offerings.List(options =>
            {
                options.Filters.Add("filter.serviceId.eq", service.Id);
                options.Filters.Add("filter.name.eq", offeringName);
                options.Filters.Add("filter.active.eq", true);

                // A blank folder name limits the search to offerings with no folder, so an
                // offering inside a folder is found only when its folder name is given.
                if (string.IsNullOrWhiteSpace(folderName))
                {
                    options.Filters.Add("filter.folderId.isNull", true);
                }
                else
                {
                    var rootFolder = PortalService.ServiceFolders.Get(service.Id, folderName);
                    options.Filters.Add("filter.folderId.eq", rootFolder.Id);
                }
            }).FirstOrDefault();

            if (offering == null)
            {
                throw ExceptionFactory.OfferingNotFound(offeringName);
            }

            return PortalService.Offerings.Get(offering.Id);
        }
    }
}
