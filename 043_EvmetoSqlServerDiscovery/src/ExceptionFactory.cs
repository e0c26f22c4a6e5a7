/*
 * Central builders for the errors thrown by the designers, finalizers and settings parsing, so the
 * messages stay consistent. Most return DiscoveryException for design-time mistakes.
 * MissingRequiredPropertyException returns ActivityInputException with a message formatted in the
 * invariant culture. Callers throw the value they get back.
 */
using System;

using Evmeto.IntegrationModule.Discovery;
using Evmeto.SqlServer.Domain;

namespace Evmeto.SqlServer.Discovery
{
    public static class ExceptionFactory
    {
        /// <summary>
        /// The message names both authentication keys and is used when both are set to true.
        /// </summary>
        public static Exception MissMatchAuthenticationType()
        {
            return new DiscoveryException($"Only one of the following connection settings: {ConnectionProperties.UseWindowsAuthentication} or {ConnectionProperties.UseMicrosoftEntra} can be set to 'True'.");
        }

        public static Exception EmptyConnectionFieldException(string name)
        {
            return new DiscoveryException($"Design error. You must provide a value for the configuration field '{name}'");
        }

        public static Exception EmptyDatabaseNameException()
        {
            // Reuses the generic required-parameter message, with the database key as the name.
            return MissingRequiredParameterException(DesignTimeKeys.DatabaseName);
        }

        public static Exception EmptyProcedureNameException()
        {
            // Same pattern as above, with the procedure key as the name.
            return MissingRequiredParameterException(DesignTimeKeys.ProcedureName);
        }

        public static Exception MissingRequiredParameterException(string name)
        {
            return new DiscoveryException($"You must provide a value for the required parameter '{name}'");
        }

        public static Exception MissingRequiredPropertyException(string name)
        {
            return new ActivityInputException(Strings.FormatInvariant("You must provide a value for the {0} property.", name));
        }
        public static Exception CannotUseDistinctWithoutColumnName()
        {
            return new DiscoveryException("The 'Distinct' parameter can only be used in conjunction with the 'Column Name' parameter.");
        }
    }
}
