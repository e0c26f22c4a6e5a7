using Evmeto.AutomationPortal.Core;
using Evmeto.AutomationPortal.Core.Data;

namespace Evmeto.AutomationPortal
{
    /// <summary>
    /// Services available to an activity while it runs against a portal request.
    /// </summary>
    public interface IExecuteContext
    {
        /// <summary>
        /// A client for interacting with Automation Requests
        /// </summary>
        IAutomationRequestClient Requests { get; }

        /// <summary>
        /// A client for interacting with Request Attachments
        /// </summary>
        IRequestAttachmentClient Attachments { get; }

        /// <summary>
        /// A client for interacting with Automation Services and Offerings
        /// </summary>
        IAutomationServiceClient Services { get; }

        /// <summary>
        /// Adds a history entry to a request
        /// </summary>
        /// <param name="requestId">The request ID to add the history item for</param>
        /// <param name="action">The full body of the history entry</param>
        AutomationRequestHistory AddHistory(int requestId, string action);
    }
}
