using System;
using Flurl.Http;

namespace Evmeto.AutomationPortal.Core.Internal.Extensions
{
    public static class FlurlRequestExtensions
    {
        /// <summary>
        /// Applies the list options that the builder sets; a null builder leaves the request as is.
        /// </summary>
        public static IFlurlRequest WithListOptions(this IFlurlRequest source, Action<ListOptions> builder)
        {
            if (builder == null)
                return source;

            var options = new ListOptions();
            builder(options);
            return source.WithListOptions(options);
        }
    }
}
