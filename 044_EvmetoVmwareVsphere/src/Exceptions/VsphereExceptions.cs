/*
 * Holds the module's error type and the messages used across activities. ActivityInputException
 * marks problems with activity inputs. ExceptionFactory builds exceptions that callers throw
 * themselves, as the designers and finalizers do with InvalidOption. The factory picks the class
 * by kind of error: ArgumentException for bad argument values, ActivityInputException for input
 * problems, PowerShell's RuntimeException for empty connection fields, and ApplicationException
 * for lookup, option and service failures.
 */
using System;
using System.Globalization;
using System.Linq;
using System.Management.Automation;
using System.Runtime.Serialization;
using System.Security;

namespace Evmeto.Vmware.Vsphere.Exceptions
{
    /// <summary>
    /// Provides the four usual exception constructors, including the protected serialization
    /// constructor that rebuilds the exception from SerializationInfo.
    /// </summary>
    public class ActivityInputException : Exception
    {
        public ActivityInputException() { }

        public ActivityInputException(string message)
                : base(message) { }

        public ActivityInputException(string message, Exception innerException)
                : base(message, innerException) { }

        protected ActivityInputException(SerializationInfo info, StreamingContext context)
                : base(info, context) { }
    }

    public static class ExceptionFactory
    {
        public static Exception CannotExtractFromException(string str)
        {
            return new ArgumentException(FormatInvariant("Cannot extract value from '{0}'", str));
        }

        public static Exception VsphereServiceInitializationException()
        {
            return new ApplicationException("vSphere Service not initialized");
        }

        public static Exception EmptyConfigurationFieldException(string name)
        {
            return new RuntimeException(FormatInvariant("You must specify a value for the '{0}' field in your connection.", name));
        }

        public static Exception MissingRequiredParameterException(string name)
        {
            return new ArgumentException(FormatInvariant("You must provide a value for the {0} parameter.", name));
        }

        public static Exception MissingRequiredValueException(string name)
        {
            return new ArgumentException(FormatInvariant("{0} value must be specified.", name));
        }

        public static Exception ValueTooSmallException(string name, long minValue)
        {
            // Example: ("DiskSizeMb", 1) gives "Minimum allowed value for property 'DiskSizeMb' is
            // 1.".
            return new ArgumentException(FormatInvariant("Minimum allowed value for property '{0}' is {1}.", name, minValue));
        }

        public static Exception NoInputsForUpdateException()
        {
            // Used when an update activity is given no optional value to change.
            return new ActivityInputException("You must update at least one optional property.");
        }

        public static Exception NoFiltersException()
        {
            return new ActivityInputException("You must include at least one filter.");
        }

        public static Exception InputNotFoundException(string name)
        {
            return new ActivityInputException(FormatInvariant("The required input '{0}' was not found.", name));
        }

        public static Exception InvalidInputException(string name, string reason)
        {
            return new ActivityInputException(FormatInvariant("Failed to set input '{0}'. Reason: {1}", name, reason));
        }

        /// <summary>
        /// Formats with the invariant culture so numbers in messages read the same on any machine
        /// locale; most factory methods build their text through it.
        /// </summary>
        public static string FormatInvariant(string format, params object[] arguments)
        {
            return string.Format(CultureInfo.InvariantCulture, format, arguments);
        }

        public static Exception VsphereObjectNotFound(string objectType, string objectPath)
        {
            return new ApplicationException(
                FormatInvariant(
                    "{0} with path '{1}' not found",
                    objectType,
                    objectPath));
        }

        public static Exception InvalidOption(string name, string option)
        {
            // Builds the text by concatenation, so a null option leaves the value blank: "Invalid
            // Object Type option: .".
            return new ApplicationException("Invalid " + name + " option: " + option + ".");
        }

        public static Exception DuplicateFilterKey(string name)
        {
            throw new ApplicationException("Filter '" + name + "' has already been specified. Filters cannot contain multiple filters with the same name.");
        }

        public static Exception InvalidCustomAttribute(string name, string objType)
        {
            // Example: ("Owner", "VM") gives "Could not find custom attribute with name 'Owner'
            // for object type 'VM'.".
            return new ApplicationException("Could not find custom attribute with name '" + name + "' for object type '" + objType + "'.");
        }
        public static Exception InsufficientMoveVmParameters()
        {
            // The message for a move that names none of the four target IDs.
            return new ApplicationException("FolderId or ResourcePoolId or DatastoreId or HostId must be specified.");
        }
    }
}
