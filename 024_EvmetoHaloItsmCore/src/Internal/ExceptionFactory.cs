/*
 * Builds request failures from Flurl HTTP exceptions, putting the server's response body, or else
 * the exception text, into a HaloRequestException message for create, update and list operations.
 */
using System;
using System.Threading.Tasks;
using Flurl.Http;

namespace Evmeto.HaloItsm.Core.Internal
{
    internal static class ExceptionFactory
    {

        public static async Task<Exception> CreateTicketException(FlurlHttpException innerException)
        {
            var error = await GetErrorResponse(innerException).ConfigureAwait(false);
            // Throws here rather than returning, so a caller awaiting this method sees the
            // HaloRequestException raised from the await.
            throw new HaloRequestException($"Failed to create ticket. {error}");
        }

        public static async Task<Exception> UpdateTicketException(FlurlHttpException innerException)
        {
            var error = await GetErrorResponse(innerException).ConfigureAwait(false);
            throw new HaloRequestException($"Failed to update ticket. {error}");
        }

        public static async Task<Exception> ListResourcesException(ResourceType resourceType, FlurlHttpException cause)
        {
            var error = await GetErrorResponse(cause).ConfigureAwait(false);

            // The resource type's plural label names what was being fetched.
            throw new HaloRequestException($"Failed to retrieve {resourceType.LabelPlural}. {error}");
        }

        public static async Task<string> GetErrorResponse(FlurlHttpException cause)
        {
            try
            {
                // Falls back to the exception's own text when the body is null; any failure while
                // reading the body falls back the same way below.
                return await cause.GetResponseStringAsync().ConfigureAwait(false) ?? cause.ToString();
            }
            catch (Exception)
            {
                return cause.ToString();
            }
        }
    }
}
