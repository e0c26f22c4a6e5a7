/*
 * Builds the exceptions the pack throws, each with a fixed English message. Input and
 * configuration problems become RunbookException, while metadata lookups, input types and file or
 * folder paths become IvantiDomainException. Callers throw the returned object themselves, so the
 * stack trace starts at the throw site.
 */
using System;
using System.Globalization;
using Evmeto.IntegrationPack.Common.Data;

namespace Evmeto.IntegrationPack.Ivanti.Domain
{
    public static class ExceptionFactory
    {
        public static Exception InvalidCommand(string cmdName)
        {
            return new RunbookException(FormatMessage("Invalid command '{0}' specified.", cmdName));
        }

        /// <summary>
        /// Formats with the invariant culture, so numbers in messages do not vary with the host's
        /// regional settings.
        /// </summary>
        private static string FormatMessage(string format, params object[] parameters)
        {
            return string.Format(CultureInfo.InvariantCulture, format, parameters);
        }

        public static Exception InvalidInputType(string type)
        {
            return new IvantiDomainException("Invalid input type: " + type);
        }

        public static Exception MissingRequiredInput(string inputName, string activityName)
        {
            return new RunbookException(FormatMessage("A '{0}' is required for the {1} activity.", inputName, activityName));
        }

        /// <summary>
        /// Takes long so the int bounds from ActivityCmdBase fit; a bound of 100 on "Count" gives
        /// "Maximum allowed value for property 'Count' is 100."
        /// </summary>
        public static Exception ValueTooLargeException(string propertyName, long maxValue)
        {
            return new RunbookException(FormatMessage("Maximum allowed value for property '{0}' is {1}.", propertyName, maxValue));
        }

        public static Exception ValueTooSmallException(string propertyName, long minValue)
        {
            return new RunbookException(FormatMessage("Minimum allowed value for property '{0}' is {1}.", propertyName, minValue));
        }

        /// <summary>
        /// Messages built by concatenation, like this one, skip FormatMessage, so braces in the
        /// argument stay as text.
        /// </summary>
        public static Exception InvalidOrderByField(string orderByDisplayName)
        {
            return new IvantiDomainException("The field: " + orderByDisplayName + " is an invalid Order By Field");
        }

        public static Exception BusinessObjectRelationNotFound(string relationName)
        {
            return new RunbookException("Invalid Business Object Relation: " + relationName);
        }

        /// <summary>
        /// Used when the attachment object has no relation to the chosen type; unlike
        /// BusinessObjectRelationNotFound it raises IvantiDomainException.
        /// </summary>
        public static Exception BusinessObjectRelationNotFoundForBusinessObject(string businessObjectName)
        {
            return new IvantiDomainException("Invalid Business Object Relation for related business object: " + businessObjectName);
        }

        public static Exception InvalidAttachmentFilePath(string filePath)
        {
            return new IvantiDomainException("Cannot find the specified attachment file: " + filePath);
        }

        public static Exception InvalidDownloadFolder(string folderPath)
        {
            return new IvantiDomainException("Cannot find the specified download folder: " + folderPath);
        }

        /// <summary>
        /// The monitor errors take no arguments; their messages name the inputs to set.
        /// </summary>
        public static Exception MonitorScopeRequired()
        {
            return new RunbookException("Monitor New or Monitor Updated must be set to 'True'.");
        }

        public static Exception MaxCreateTolerance()
        {
            return new RunbookException("The monitor Create Tolerance value must be smaller than the Monitor Interval.");
        }

        public static Exception BusinessObjectToMonitorNotSpecified()
        {
            return new RunbookException("Business object to monitor not specified.");
        }
    }
}
