/*
 * Creates VropsDomainException instances with formatted messages for command validation and lookup
 * errors. Most methods return the exception for the caller to throw. InvalidFilterOperatorEx
 * throws it itself.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using Microsoft.SystemCenter.Orchestrator.Integration;

namespace Evmeto.IntegrationPack.Vmware.Vrops.Domain
{
    internal static class ExceptionFactory
    {
        private static string FormatMessage(string format, params object[] parameters)
        {
            // The invariant culture keeps messages the same on every machine, for example the
            // minValue number in MinValueException.
            return string.Format(CultureInfo.InvariantCulture, format, parameters);
        }

        public static Exception RequiredConfigurationPropertyEx(string name)
        {
            return new VropsDomainException(FormatMessage("Configuration property '{0}' must be specified.", name));
        }

        public static Exception RequiredInputEx(string name, string activityName)
        {
            return new VropsDomainException(FormatMessage("'{0}' is required for the {1} activity.", name, activityName));
        }

        public static Exception InvalidCommandEx(string name)
        {
            return new VropsDomainException(FormatMessage("Invalid command '{0}' specified.", name));
        }

        public static Exception MinValueException(string name, int minValue)
        {
            return new VropsDomainException(FormatMessage("Minimum allowed value for property '{0}' is {1}.", name, minValue));
        }

        public static Exception InvalidFilterOperatorEx(string filterName, params Relation[] operators)
        {
            // Unlike the other methods, this one throws. Joining the enum values writes their
            // names, so After and Before give "After,Before".
            throw new VropsDomainException(FormatMessage("Filer '{0}' only supports operator(s): {1}", filterName, string.Join(",", operators)));
        }
    }
}
