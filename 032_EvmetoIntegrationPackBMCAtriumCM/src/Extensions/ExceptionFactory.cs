/*
 * Builds the RunbookException instances this pack reports to Orchestrator, each with a message
 * formatted through FormatWith. The methods return the exception rather than throwing it, so
 * callers write "throw ExceptionFactory.X(...)", as FindByNameOrId does.
 */
using System;
using Evmeto.IntegrationPack.BMC.AtriumCMDB.Data;
using Evmeto.IntegrationPack.BMC.AtriumCMDB.Interface;
using Evmeto.IntegrationPack.Common.Data;
using Evmeto.IntegrationPack.Common.Extensions;

namespace Evmeto.IntegrationPack.BMC.AtriumCMDB.Extensions
{
    public static class ExceptionFactory
    {
        public static Exception AttributeNotFoundException(string name)
        {
            return new RunbookException("The attribute '{0}' does not exist.".FormatWith(name));
        }

        public static Exception DatasetNotFoundException(string name)
        {
            return new RunbookException("The dataset '{0}' does not exist.".FormatWith(name));
        }

        public static Exception InvalidAttributeValueException(AttributeInfo attributeInfo, object value, string details)
        {
            return new RunbookException("The value '{0}' is not a valid input for the '{1}' attribute. {2}".FormatWith(value, attributeInfo.Name, details));
        }

        public static Exception MonitorTriggerNotEnabledException()
        {
            return new RunbookException("You must enable the {0} and/or {1} properties.".FormatWith("Monitor New Instances", "Monitor Updated Instances"));
        }

        public static Exception MissingRequiredInputException(string inputName)
        {
            return new RunbookException("You must provide a value for the '{0}' input.".FormatWith(inputName));
        }

        /// <summary>
        /// The caller's message is itself the format string, so any braces in it are treated as
        /// placeholders for the arguments.
        /// </summary>
        public static Exception InvalidInputException(string message, params object[] arguments)
        {
            return new RunbookException(message.FormatWith(arguments));
        }

        public static Exception PublishInstanceException(string instanceId, Exception e)
        {
            // Only the inner exception's Message text is kept; the new exception is built without
            // the original exception object.
            return new RunbookException("Failed to publish instance {0}. {1}".FormatWith(instanceId, e.Message));
        }
    }
}
