/*
 * Keeps one shared, static list of media type strings that callers read straight from the class,
 * with no setup call needed first.
 */
using System.Collections.Generic;

namespace Evmeto.IntegrationPack.Microsoft.Dynamics.Command
{
    /// <summary>
    /// Media types offered for a note's "Mime Type" input; when the input is left out the type is
    /// taken from the file's extension instead.
    /// </summary>
    public static class MimeType
    {
        /// <summary>
        /// The entries run in alphabetical order with no duplicates, and the two zip forms,
        /// application/zip and application/x-zip-compressed, are listed separately; the list is
        /// built once when the class is first used and every caller shares that same instance.
        /// </summary>
        public static readonly IList<string> AllMediaTypes = new List<string>
        {
            "application/json",
            "application/msword",
            "application/octet-stream",
            "application/pdf",
            "application/rtf",
            "application/vnd.ms-excel",
            "application/vnd.ms-outlook",
            "application/vnd.ms-powerpoint",
            "application/vnd.openxmlformats-officedocument.presentationml.presentation",
            "application/vnd.openxmlformats-officedocument.spreadsheetml.sheet",
            "application/vnd.openxmlformats-officedocument.wordprocessingml.document",
            "application/x-zip-compressed",
            "application/xml",
            "application/zip",
            "audio/mpeg",
            "audio/wav",
            "image/bmp",
            "image/gif",
            "image/jpeg",
            "image/png",
            "image/svg+xml",
            "image/tiff",
            "message/rfc822",
            "text/csv",
            "text/html",
            "text/plain",
            "text/xml",
            "video/mp4",
            "video/mpeg",
        };
    }
}
