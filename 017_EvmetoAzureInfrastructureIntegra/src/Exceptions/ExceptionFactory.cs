/*
 * Centralises construction of the library's exceptions, so callers write throw
 * ExceptionFactory.X(...) and get consistent messages. Helpers return the exception instead of
 * throwing it, which keeps the throw at the call site, as StringExtensions.ToEnum does. Most
 * helpers format through FormatInvariant, so arguments render the same whatever the thread
 * culture. The two NotSupported filter helpers yield ArgumentException, and the rest yield
 * AzureServiceException.
 */
using System;
using System.Globalization;
using Evmeto.Azure.Infrastructure.Integration.Data;
using static Evmeto.Azure.Infrastructure.Integration.Data.Filter;

namespace Evmeto.Azure.Infrastructure.Integration.Exceptions
{
    public static class ExceptionFactory
    {
        /// <summary>
        /// Behaves as String.Format does otherwise: a placeholder index beyond the supplied
        /// arguments throws FormatException, and a null argument renders as an empty string.
        /// </summary>
        public static string FormatInvariant(string format, params object[] arguments)
        {
            return String.Format(CultureInfo.InvariantCulture, format, arguments);
        }

        public static Exception FilterTypeNotSupportedEx(Type type)
        {
            // type must be non-null, since its Name is read while the message is built.
            return new ArgumentException(FormatInvariant("Filter type '{0}' is not supported.", type.Name));
        }

        public static Exception FilterOperatorNotSupportedEx(Operator op)
        {
            return new ArgumentException(FormatInvariant("Filter operator '{0}' is not supported.", op));
        }

        public static Exception ResourceIdParseEx(string id, Exception ex)
        {
            // The parse failure is kept as the inner exception, so its stack trace survives.
            return new AzureServiceException(FormatInvariant("Error parsing resource ID '{0}'.", id), ex);
        }

        public static Exception InvalidResourceIdFormatEx(string id)
        {
            // Doubled braces come out as single literal braces, so {{guid}} prints as {guid}; only
            // {0} is replaced, with id.
            return new AzureServiceException(FormatInvariant("Invalid resource ID specified: '{0}'." +
            "The resource ID must be in the form " +
            "/subscriptions/{{guid}}/resourceGroups/{{resource-group-name}}/providers/{{resource-provider-namespace}}[/{{parent-resource-type}}/{{parent-resource-name}}]*/{{resource-type}}/{{resource-name}}", id));
        }

        public static Exception InvalidResourceTypeFormatEx(string value)
        {
            // The same brace escaping applies, so the expected form survives as
            // {resource-provider-namespace}/{resource-type} in the message.
            return new AzureServiceException(FormatInvariant("Invalid resource type specified: '{0}'." +
            "The specified value must be in the form {{resource-provider-namespace}}/{{resource-type}}", value));
        }

        public static Exception MissingTemplateChildPropertyEx(string name)
        {
            return new AzureServiceException(FormatInvariant("Invalid template. Missing '{0}' property.", name));
        }

        public static Exception InvalidFilterParameterEx(string parameterName, string methodName)
        {
            return new AzureServiceException(FormatInvariant("Invalid filter parameter '{0}' for method {1}.", parameterName, methodName));
        }

        public static Exception InvalidMethodEx(string methodName, string typeName)
        {
            return new AzureServiceException(FormatInvariant("Invalid method '{0}' for type {1}.", methodName, typeName));
        }

        public static Exception InvalidPropertyEx(string propertyName, string typeName)
        {
            return new AzureServiceException(FormatInvariant("Invalid property '{0}' for type {1}.", propertyName, typeName));
        }

        public static Exception ConversionToEnumEx(string typeName, string str)
        {
            // str fills {0} and typeName fills {1}, the reverse of the parameter order; e.g.
            // ("Color", "Blu") gives "Error converting string 'Blu' to enum 'Color'."
            return new AzureServiceException(FormatInvariant("Error converting string '{0}' to enum '{1}'.", str, typeName));
        }

        public static Exception CannotFindApiVersionForResourceIdEx(AzureResourceId resourceId)
        {
            // resourceId is rendered through its own ToString when String.Format formats it.
            return new AzureServiceException(FormatInvariant("Cannot find an API version for resource ID '{0}'.", resourceId));
        }

        public static Exception CannotFindProviderWithNamespace(string providerNamespace)
        {
            return new AzureServiceException(FormatInvariant("Cannot find provider with namespace '{0}'.", providerNamespace));
        }

        public static Exception AcquireTokenFailure(string subscriptionId, string tenantId)
        {
            return new AzureServiceException(FormatInvariant("Failed to obtain the JWT token for subscription '{0}', tenant '{1}'.", subscriptionId, tenantId));
        }

        public static Exception ResourceNotFoundEx(string resourceId)
        {
            return new AzureServiceException(FormatInvariant("The resource '{0}' was not found.", resourceId));
        }

        public static Exception ResourceGroupNotFoundEx(string name)
        {
            return new AzureServiceException(FormatInvariant("The resource group '{0}' was not found.", name));
        }

        public static Exception AlertNotFoundEx(string alertId)
        {
            return new AzureServiceException(FormatInvariant("The alert '{0}' was not found.", alertId));
        }

        public static Exception AlertHistoryNotFoundEx(string alertId)
        {
            return new AzureServiceException(FormatInvariant("Alert history not found for alert '{0}'.", alertId));
        }

        public static Exception InvalidResponseEx(string alertId)
        {
            return new AzureServiceException(FormatInvariant("Invalid response for alert ID '{0}'.", alertId));
        }

        /// <summary>
        /// Takes object so any operator representation can be reported; a null op renders as an
        /// empty string.
        /// </summary>
        public static Exception InvalidFilterOperator(object op)
        {
            return new AzureServiceException(FormatInvariant("Invalid filter operator '{0}'.", op));
        }

        public static Exception InvalidSortOrder(string value)
        {
            return new AzureServiceException(FormatInvariant("Invalid sort order value '{0}'.", value));
        }

        public static Exception ErrorRetrievingAlert(string alertId, Exception ex)
        {
            // Built by concatenation rather than FormatInvariant; only ex.Message is copied and ex
            // is not attached as the inner exception, so ex must be non-null.
            return new AzureServiceException("Error retrieving alert with ID " + alertId + ". " + ex.Message);
        }

        public static Exception ErrorRetrievingAlertHistory(string alertId, Exception ex)
        {
            return new AzureServiceException("Error retrieving alert history for alert ID " + alertId + ". " + ex.Message);
        }

        public static Exception ErrorSettingAlertState(string alertId, AzureServiceException ex)
        {
            // Accepts only AzureServiceException as the cause and, like the two retrieval helpers,
            // copies its message without keeping it as the inner exception.
            return new AzureServiceException("Error setting alert state for alert ID " + alertId + ". " + ex.Message);
        }

        public static Exception ErrorRetrievingAssemblyFolder()
        {
            // AssemblyResolver uses this when the executing assembly's location has no directory
            // part.
            return new AzureServiceException("Could not retrieve executing assembly folder.");
        }

        public static AzureServiceException MissingSubscriptionId()
        {
            // Typed as AzureServiceException rather than Exception, unlike the other helpers, so
            // callers get the concrete type without a cast.
            return new AzureServiceException("Subscription ID must be provided.");
        }

        public static Exception ResourceMoveValidationFailedEx(int responseStatus, string responseReason)
        {
            // Uses string interpolation instead of FormatInvariant; e.g. (409, "Conflict") gives
            // "Move validation failure. Response status: 409. Response reason: Conflict."
            return new AzureServiceException($"Move validation failure. Response status: {responseStatus}. Response reason: {responseReason}.");
        }
    }
}
