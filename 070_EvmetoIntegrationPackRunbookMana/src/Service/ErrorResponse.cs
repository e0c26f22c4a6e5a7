/*
 * Shapes an error body for JSON deserialization: an Error holding a code and a message, plus a
 * Value string.
 */
namespace Evmeto.IntegrationPack.RunbookManagement.Service
{
    class ErrorResponse
    {
        public Error Error { get; set; }
        public string Value { get; set; }
    }

    class Error
    {
        public string Code { get; set; }

        public string Message { get; set; }
    }
}
