/*
 * Pass/fail result whose flag and message are fixed at construction. Valid is a shared success
 * instance with no message, and InValid builds a failure carrying the given message.
 */
namespace Evmeto.BMC.Helix.Itsm.Internal
{
    public sealed class ValidationResult
    {
        public static ValidationResult Valid = new ValidationResult(true);

        public ValidationResult(bool isValid, string message = null)
        {
            IsValid = isValid;
            Message = message;
        }

        public static ValidationResult InValid(string message)
        {
            return new ValidationResult(false, message);
        }

        public bool IsValid { get; }
        public string Message { get; }
    }
}
