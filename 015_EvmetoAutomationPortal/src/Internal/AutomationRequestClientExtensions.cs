/*
 * Reports whether rejecting a request requires a reason; when Get returns null for the id, the
 * answer is false rather than an error.
 */
using EnsureThat;
using Evmeto.AutomationPortal.Core;
using Evmeto.AutomationPortal.Core.Data;

namespace Evmeto.AutomationPortal.Internal
{
    internal static class AutomationRequestClientExtensions
    {
        public static bool IsRejectReasonMandatory(this IAutomationRequestClient source, int requestId)
        {
            Ensure.Any.IsNotNull(source, nameof(source));
            return source.Get(requestId)?.MustSetRejectReason ?? false;
        }
    }
}
