using Evmeto.AutomationPortal.Core.Data;
using Evmeto.AutomationPortal.Core.Internal;
using System;
using EnsureThat.Enforcers;

namespace Evmeto.AutomationPortal.Internal
{
    /// <summary>
    /// Validators that plug into Ensure.That's string argument syntax. Each one throws on bad input
    /// and otherwise returns the value, so they can be chained inline. The StringArg receiver is
    /// never read.
    /// </summary>
    internal static class StringArgExtensions
    {
        /// <summary>
        /// Checks that a Portal URL is valid
        /// </summary>
        public static string IsValidPortalUrl(this StringArg x, 
            string value,
            string paramName = "Portal URL")
        {
            // Only an absolute URI passes this check. The scheme is not restricted.
            if (!Uri.TryCreate(value, UriKind.Absolute, out Uri uri))
            {
                // Configuration checks throw InvalidConfigurationException. Activity input checks
                // further down throw InvalidActivityException instead.
                throw new InvalidConfigurationException($"You must provide a valid URL for the {paramName} configuration property");
            }

            // The original text is returned unchanged, not the parsed Uri.
            return value;
        }
        
        /// <summary>
        /// Checks that a Tenant ID configuration property is valid
        /// </summary>
        public static string IsValidTenantId(this StringArg x, string value, string paramName = "Tenant ID")
        {
            // The text must parse as a GUID. The original text is returned, with its formatting
            // left as it was.
            if (!Guid.TryParse(value, out Guid id))
            {
                throw new InvalidConfigurationException($"You must provide a valid GUID for the {paramName} configuration property");
            }

            return value;
        }

        /// <summary>
        /// Checks that a Client ID configuration property is valid
        /// </summary>
        public static string IsValidClientId(this StringArg x, string value, string paramName = "Client ID")
        {
            if (!Guid.TryParse(value, out Guid id))
            {
                throw new InvalidConfigurationException($"You must provide a valid GUID for the {paramName} configuration property");
            }

            return value;
        }
        
        /// <summary>
        /// Checks that a Client Secret configuration property is valid
        /// </summary>
        public static string IsValidClientSecret(this StringArg x, string value, string paramName = "Client Secret")
        {
            // Empty or null fails this check. Whitespace-only values pass. The same holds for the
            // username and password checks below.
            if (string.IsNullOrEmpty(value))
            {
                throw new InvalidConfigurationException($"You must provide a value for the {paramName} configuration property");
            }

            return value;
        }
        
        /// <summary>
        /// Checks that a Domain username configuration property is valid
        /// </summary>
        public static string IsValidUsername(this StringArg x, string value, string paramName = "Domain Username")
        {
            if (string.IsNullOrEmpty(value))
            {
                throw new InvalidConfigurationException($"You must provide a value for the {paramName} configuration property");
            }

            return value;
        }
        
        /// <summary>
        /// Checks that a Domain password configuration property is valid
        /// </summary>
        public static string IsValidPassword(this StringArg x, string value, string paramName = "Domain Password")
        {
            if (string.IsNullOrEmpty(value))
            {
                throw new InvalidConfigurationException($"You must provide a value for the {paramName} configuration property");
            }

            return value;
        }

        /// <summary>
        /// Checks that a request state value is valid
        /// </summary>
        public static RequestState IsValidRequestState(this StringArg x, string value, string paramName = "Request State")
        {
            // The value is matched against the enum's descriptions, not its member names. This is
            // the only validator here that returns a converted value rather than the input string.
            if (!EnumHelper.TryGetValueFromDescription(value, out RequestState state))
            {
                throw new InvalidActivityException($"The value {value} is not a valid request state");
            }

            return state;
        }
        
        /// <summary>
        /// Checks that a history message is not null
        /// </summary>
        public static string IsValidHistoryMessage(this StringArg x, string value, string paramName = "Action")
        {
            if (string.IsNullOrEmpty(value))
            {
                throw RequiredPropertyException(paramName);
            }

            return value;
        }


        /// <summary>
        /// Creates an exception for invalid (empty) properties
        /// </summary>
        private static Exception RequiredPropertyException(string propertyName)
        {
            // This is used for empty activity properties. The message names the property by its
            // label.
            return new InvalidActivityException($"Your must provide a value for the {propertyName} property.");
        }
    }
}
