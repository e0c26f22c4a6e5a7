/*
 * Adds list overloads to DomainMapper that take an optional callback instead of a ListOptions
 * object. Each overload builds fresh options, lets the callback set them, and passes them to the
 * matching instance method. A null callback leaves the options at their defaults.
 */
using System;
using Evmeto.AutomationPortal.Core;
using Evmeto.AutomationPortal.Core.Data;

namespace Evmeto.AutomationPortal.Internal
{
    public static class DomainMapperExtensions
    {
        /// <summary>
        /// A new ListOptions on each call keeps settings from one listing out of the next. The
        /// callback runs before the list call, so anything it throws stops the call before the
        /// portal is reached.
        /// </summary>
        public static AutomationAttachment[] ListAttachments(this DomainMapper domainMapper, int requestId, Action<ListOptions> action = null)
        {
            var options = new ListOptions();
            action?.Invoke(options);
            return domainMapper.ListAttachments(requestId, options);
        }

        public static AutomationOffering[] ListOfferings(this DomainMapper domainMapper, Action<ListOptions> action = null)
        {
            var options = new ListOptions();
            action?.Invoke(options);
            return domainMapper.ListOfferings(options);
        }

        public static AutomationRequestHistory[] ListRequestHistory(this DomainMapper mapper, int requestId, Action<ListOptions> action = null)
        {
            var options = new ListOptions();
            action?.Invoke(options);
            return mapper.ListRequestHistory(requestId, options);
        }

        public static AutomationRequest[] ListRequests(this DomainMapper domainMapper, Action<ListOptions> action = null)
        {
            var options = new ListOptions();
            action?.Invoke(options);
            return domainMapper.ListRequests(options);
        }

        public static AutomationService[] ListServices(this DomainMapper domainMapper, Action<ListOptions> action = null)
        {
            var options = new ListOptions();
            action?.Invoke(options);
            return domainMapper.ListServices(options);
        }
    }
}
