/*
 * Builds, without throwing, the exceptions raised for invalid activity configuration and for
 * failed Remedy calls, so callers write throw ExceptionFactory.X(...) and the messages live in one
 * place. Every method except PublishRequestException returns an InvalidActivityException whose
 * user-facing message has the given names inserted through FormatWith.
 */
using System;
using Evmeto.IntegrationPack.BMC.Remedy.Exceptions;
using Evmeto.IntegrationPack.BMC.Remedy.Extensions;
using Evmeto.IntegrationPack.BMC.Remedy.Interface;

namespace Evmeto.IntegrationPack.BMC.Remedy.Domain
{
    public static class ExceptionFactory
    {
        public static InvalidActivityException MissingRequiredInputException(string inputName)
        {
            return new InvalidActivityException("You must provide a value for the required input {0}".FormatWith(inputName));
        }

        public static InvalidActivityException InvalidMonitorTriggerException()
        {
            return new InvalidActivityException("You must configure the monitor to trigger on new and/or updated requests.");
        }

        public static InvalidActivityException InvalidEnumFieldValueException(string fieldName, string enumValue)
        {
            return new InvalidActivityException("The value '{0}' is not a valid input for the '{1}' field.".FormatWith(enumValue, fieldName));
        }

        public static InvalidActivityException FieldNotFoundException(string fieldName)
        {
            return new InvalidActivityException("The selected form does not have a field named '{0}'.".FormatWith(fieldName));
        }

        /// <summary>
        /// Only the request Id and the caught exception's Message go into the new message. The
        /// original exception is not attached, so its type and stack trace are not carried on, and
        /// the message ends with a trailing space.
        /// </summary>
        public static RemedyServiceException PublishRequestException(RemedyRequest request, Exception e)
        {
            return new RemedyServiceException(
                "Failed to publish Remedy request '{0}'. {1} ".FormatWith(
                    request.Id,
                    e.Message));
        }

        public static InvalidActivityException FileExists(string fileName)
        {
            return new InvalidActivityException("The specified file '{0}' already exists.".FormatWith(fileName));
        }

        public static InvalidActivityException FileDoesNotExists(string fileName)
        {
            return new InvalidActivityException("The specified file '{0}' does not exist.".FormatWith(fileName));
        }

        public static InvalidActivityException NoAttachmentFoundForField(string attachmentField)
        {
            return new InvalidActivityException("No attachment found for attachment field '{0}'.".FormatWith(attachmentField));
        }

    }
}
