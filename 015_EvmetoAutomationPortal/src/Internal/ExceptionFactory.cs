/*
 * Builds the exceptions this module raises so their types and messages stay consistent. Each
 * method only constructs and returns the exception and leaves the throw to the caller, as in throw
 * ExceptionFactory.OfferingNotFound(name).
 */
using Evmeto.AutomationPortal.Core;
using Evmeto.IntegrationModule.Common;

namespace Evmeto.AutomationPortal.Internal
{
    internal static class ExceptionFactory
    {
        public static AutomationResourceNotFoundException OfferingNotFound(string name)
        {
            return new AutomationResourceNotFoundException($"No offering found with the name '{name}'.");
        }

        public static RejectReasonRequiredException RejectReasonRequest(int requestId)
        {
            return new RejectReasonRequiredException($"Request #{requestId} requires a rejection reason.");
        }

        /// <summary>
        /// The first constructor argument is the parameter name, here a display label rather than a
        /// code identifier. The declared return type is the base Exception, so callers see no
        /// specific type.
        /// </summary>
        public static System.Exception MonitorIntervalOutOfRangeException()
        {
            return new System.ArgumentOutOfRangeException("Monitor Interval (seconds)", "The monitor interval must be at least 15 seconds.");
        }

        public static System.Exception MissingTriggerOptionsException()
        {
            return new System.InvalidOperationException("Monitor New Request or Monitor Updated Requests must be enabled.");
        }

        public static System.Exception MissingPropertyException(string name)
        {
            return new System.InvalidOperationException($"The property '{name}' is required.");
        }
    }
}
