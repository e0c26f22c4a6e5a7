/*
 * Reports whether a service desk response status carries any message whose status code matches the
 * InvalidUrl error code.
 */
using Evmeto.ServiceDeskPlus.Model;
using System.Linq;

namespace Evmeto.ServiceDeskPlus.Core
{
    internal static class ResponseStatusExtensions
    {
        public static bool IsInvalidUrl(this ResponseStatus status)
        {
            var result = status.Messages.Any(x => x.StatusCode == (long)ServiceDeskErrorCode.InvalidUrl);

            return result;
        }
    }
}
