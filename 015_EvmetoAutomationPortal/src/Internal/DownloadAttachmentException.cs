/*
 * Sealed exception type whose three constructors forward to Exception's matching ones, so callers
 * can raise it with a message and cause.
 */
using System;

namespace Evmeto.AutomationPortal.Internal
{
    public sealed class DownloadAttachmentException : Exception
    {

        public DownloadAttachmentException()
        {
        }

        public DownloadAttachmentException(string message)
            : base(message)
        {
        }

        public DownloadAttachmentException(string message, Exception innerException)
            : base(message, innerException)
        {
        }
    }
}
