/*
 * Builds the exceptions this library raises for configuration, input and lookup errors. Each
 * method returns rather than throws, so the caller decides where to throw. The message templates
 * are filled through FormatMessage, which uses the invariant culture so the text does not vary
 * with the machine's locale. Every method except CommandNotSupportedException returns a
 * VsphereServiceException.
 */
using System;
using System.Globalization;
using Evmeto.IntegrationLibrary.Vmware.Vsphere.ServiceInterface;

namespace Evmeto.IntegrationLibrary.Vmware.Vsphere.Service
{
    public static class ExceptionFactory
    {
        /// <summary>
        /// Placeholders such as {0} map to parameters by position. A format string whose
        /// placeholders outnumber the parameters makes String.Format throw FormatException.
        /// </summary>
        private static string FormatMessage(string format, params object[] parameters)
        {
            return String.Format(CultureInfo.InvariantCulture, format, parameters);
        }

        public static Exception MissingConfigurationPropertyException(string propertyName)
        {
            // For example, "ServerUrl" gives: Configuration property 'ServerUrl' must be
            // specified.
            return new VsphereServiceException(FormatMessage(@"Configuration property '{0}' must be specified.",
                                            propertyName));
        }

        /// <summary>
        /// This form names the command. The one-argument overload below omits it, giving for
        /// example: 'Name' must be specified.
        /// </summary>
        public static Exception MissingRequiredInputException(string commandName, string inputName)
        {
            return new VsphereServiceException(FormatMessage(@"Command '{0}' requires '{1}' to be specified.", commandName, inputName));
        }
        public static Exception MissingRequiredInputException(string inputName)
        {
            return new VsphereServiceException(FormatMessage(@"'{0}' must be specified.", inputName));
        }

        public static Exception InvalidCommand(string cmdName)
        {
            return new VsphereServiceException(FormatMessage(@"Invalid command '{0}' specified.", cmdName));
        }

        public static Exception PasswordFieldsMustMatch(string pw1, string pw2)
        {
            return new VsphereServiceException(FormatMessage(@"Password fields '{0}' and '{1}' must match.", pw1, pw2));
        }

        public static Exception CommandNotSupportedException(string commandName)
        {
            // Unlike the other methods, this returns an ArgumentException, so a handler that
            // catches only VsphereServiceException will not catch it.
            return new ArgumentException(FormatMessage("Command '{0}' is not supported.", commandName));
        }

        public static Exception InvalidFilterPropertyNameException(string name)
        {
            return new VsphereServiceException(FormatMessage("Invalid filter property name '{0}'", name));
        }

        public static Exception ValueTooSmallException(string propertyName, long minValue)
        {
            // With propertyName "Timeout" and minValue 5, the message reads: Minimum allowed value
            // for property 'Timeout' is 5.
            return new VsphereServiceException(FormatMessage("Minimum allowed value for property '{0}' is {1}.", propertyName, minValue));
        }

        public static Exception FiltersIncompatibleWith(string nameStartsWith)
        {
            return new VsphereServiceException(FormatMessage("'{0}' property should not be used in conjunction with Filter tab filters.", nameStartsWith));
        }

        public static Exception ConfigurationValueTooSmallException(string propertyName, int minValue)
        {
            return new VsphereServiceException(FormatMessage("Minimum allowed value for configuration property '{0}' is {1}.", propertyName, minValue));
        }

        public static Exception InputsIncompatible(string input1, string input2)
        {
            return
                new VsphereServiceException(FormatMessage(@"Inputs '{0}' and '{1}' are incompatible and they should not be used in conjunction with each other.", input1, input2));
        }

        public static Exception InvalidProperty(string name)
        {
            return new VsphereServiceException(FormatMessage("Invalid property specified: {0}.", name));
        }

        public static Exception NoFiltersDefined()
        {
            // Fixed text with no arguments, so FormatMessage is not needed.
            return new VsphereServiceException("At least one filter must be defined.");
        }

        public static Exception ObjectNotFound(string objectType)
        {
            // The message ends with a trailing space, as does the two-argument overload, which
            // places its second argument after the colon.
            return new VsphereServiceException(FormatMessage("{0} not found. ", objectType));
        }

        public static Exception ObjectNotFound(string objectType, string datacenter)
        {
            return new VsphereServiceException(FormatMessage("{0} not found: {1}. ", objectType, datacenter));
        }

        public static Exception OperationTimedOut(string operationDesc)
        {
            return
                new VsphereServiceException(
                    String.Format(CultureInfo.InvariantCulture, @"{0} timeout. The operation did not complete in the expected amount of time.", operationDesc));
        }

        public static Exception InvalidDeleteType(string deleteType)
        {
            return new VsphereServiceException(FormatMessage("Invalid delete type specified: {0}. ", deleteType));
        }

        public static Exception InvalidCustomAttribute(string attrName, string objType)
        {
            // Built by concatenation rather than a template. A null attrName or objType becomes an
            // empty string between the quotes.
            return new VsphereServiceException(@"Could not find custom attribute with name '" + attrName + "' for object type '" + objType + @"'.");
        }

        public static Exception InvalidMoRefForNicSpec(string moRef)
        {
            return new VsphereServiceException(FormatMessage("Invalid managed object reference for NIC spec: {0}. ", moRef));
        }
    }
}
