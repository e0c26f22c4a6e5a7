/*
 * Reads one message of a ServiceDesk Plus response status into typed properties. When the reply
 * gave no text, it fills in a readable one. The dictionary constructor converts status_code,
 * field, type and message, then falls back to a text chosen by the code, which may insert Field.
 * The parameterless constructor leaves every property unset.
 */
using System;
using System.Collections.Generic;
using EnsureThat;
using Evmeto.IntegrationModule.Common.Extensions;
using Evmeto.ServiceDeskPlus.Core;

namespace Evmeto.ServiceDeskPlus.Model
{
    /// <summary>
    /// Form the API documentation:
    /// statusCode: Represents the response error code
    /// statusMessage: Represents the response message
    /// Field: API field that caused the exception.
    /// Type: Indicates the type of the API.
    /// </summary>
    internal sealed class StatusMessage
    {
        public StatusMessage(IDictionary<string, object> source)
        {
            Ensure.Any.IsNotNull(source, nameof(source));
            // Convert.ToInt64 gives 0 for a null value and throws FormatException for text that is
            // not a number.
            StatusCode = Convert.ToInt64(source.GetValueOrDefault("status_code"));
            // Convert.ToString(object) returns an empty string for null, so a missing field, type
            // or message becomes empty rather than null.
            Field = Convert.ToString(source.GetValueOrDefault("field"));
            Type = Convert.ToString(source.GetValueOrDefault("type"));
            Message = Convert.ToString(source.GetValueOrDefault("message"));

            // GetDefaultMessage reads StatusCode and Field, so this step must come after both are
            // assigned above.
            Message = Message.IfNullOrEmpty(GetDefaultMessage());
        }

        public StatusMessage()
        {
        }

        public long StatusCode { get; set; }

        /// <summary>
        /// Type must be set before IsSuccess is read. The dictionary constructor guarantees it is
        /// at least an empty string, but the parameterless constructor leaves it null.
        /// </summary>
        public bool IsSuccess => Type.Equals("success", StringComparison.OrdinalIgnoreCase);

        public string Message { get; set; }

        public string Type { get; set; }

        public string Field { get; set; }

        private string GetDefaultMessage()
        {
            // The number is cast to ServiceDeskErrorCode. A code with no matching case falls to
            // default, which yields an empty string and so leaves Message empty.
            switch ((ServiceDeskErrorCode)StatusCode)
            {
                case ServiceDeskErrorCode.InvalidInput:
                    return
                        "The Id or Name of the field does not exist or the given value is not valid.";
                case ServiceDeskErrorCode.Forbidden:
                    return
                        "The user used to connect to ServiceDesk Plus does not have permission to perform this operation.";
                case ServiceDeskErrorCode.ClosureRuleViolation:
                    return
                        "Closure rule violation";
                case ServiceDeskErrorCode.InternalError:
                    return
                        "ServiceDesk Plus has encountered an internal error.";
                case ServiceDeskErrorCode.ReferenceExists:
                    return
                        "The entry cannot be deleted because it is being used my another module.";
                case ServiceDeskErrorCode.InvalidUrl:
                    return
                        "The resource could not be found.";
                case ServiceDeskErrorCode.NotUnique:
                    // Field-specific texts insert Field, which is empty when the reply named no
                    // field. That case gives "You must provide a unique value for the field ''."
                    return $"You must provide a unique value for the field '{Field}'.";
                case ServiceDeskErrorCode.NonEditableField:
                    return $"You cannot update the non-editable field '{Field}'.";
                case ServiceDeskErrorCode.InternalFieldViolation:
                    return $"You cannot update the non-editable internal field '{Field}'.";
                case ServiceDeskErrorCode.FieldNotFound:
                    return "You are trying to access a field that does not exist.";
                case ServiceDeskErrorCode.MandatoryFieldNotProvided:
                    return $"You must provide a value for the mandatory field '{Field}'";
                case ServiceDeskErrorCode.UnsupportedContentType:
                    return "The content type for the request is not supported.";
                case ServiceDeskErrorCode.ReadOnlyFieldViolation:
                    return $"You cannot update the read-only field '{Field}'.";
                case ServiceDeskErrorCode.LimitExceeded:
                    return "The API rate limit has been exceeded.";
                case ServiceDeskErrorCode.AlreadyInTrash:
                    return "The request is in the trash.";
                case ServiceDeskErrorCode.NotAllowedByCurrentLicense:
                    return "The operation is not allowed as per the current license.";
                default:
                    return string.Empty;
            }
        }
    }
}
