/*
 * Returns a successful response unchanged. Otherwise it throws a ServiceDeskPlusRequestException
 * whose text has one "code: message" line per status message and which carries the statuses.
 */
using System.Text;
using EnsureThat;
using Evmeto.ServiceDeskPlus.Exceptions;

namespace Evmeto.ServiceDeskPlus.Model
{
    internal static class ServiceDeskResponseExtensions
    {
        public static T ValidOrThrow<T>(this T source) where T : ServiceDeskResponse
        {
            Ensure.Any.IsNotNull(source, nameof(source));

            if (source.IsSuccess)
            {
                return source;
            }

            var builder = new StringBuilder("The ServiceDesk Plus request failed with the following errors:")
                .AppendLine();
            // Messages from statuses that did succeed are included in the text as well.
            foreach (var status in source.Status)
            {
                foreach (var message in status.Messages)
                {
                    builder.AppendLine($"{message.StatusCode}: {message.Message}");
                }
            }
            throw new ServiceDeskPlusRequestException(builder.ToString(), source.Status);
        }
    }
}
