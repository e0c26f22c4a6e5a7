/*
 * Appends a segment to a UriBuilder's path, adding one slash between them unless the path already
 * ends with one.
 */
using System;

namespace Evmeto.NetworkMessaging.Send
{
    public static class UriBuilderExtensions
    {
        public static UriBuilder AppendPathSegments(this UriBuilder builder, string segment)
        {
            var path = builder.Path;
            if (string.IsNullOrEmpty(path))
            {
                builder.Path = segment;
                return builder;
            }

            // For example, "/api" and "x" give "/api/x", and "/api/" and "x" also give "/api/x". A
            // segment that starts with a slash is not trimmed.
            builder.Path = (!path.EndsWith("/", StringComparison.Ordinal)) ? (path + "/" + segment) : (builder.Path = path + segment);
            return builder;
        }
    }
}
