/*
 * Null-checked helpers over IRuntimeValue: both throw ArgumentNullException for a null source,
 * then work on its AsString text.
 */
using System;
using Microsoft.SystemCenter.Orchestrator.Integration;

namespace Evmeto.IntegrationPack.RunbookManagement.Domain
{
    public static class RuntimeValueExtensions
    {
        public static bool IsNullOrEmpty(this IRuntimeValue source)
        {
            if (source == null)
            {
                throw new ArgumentNullException("source");
            }

            return String.IsNullOrEmpty(source.AsString());
        }

        public static Guid AsGuid(this IRuntimeValue source)
        {
            if (source == null)
            {
                throw new ArgumentNullException("source");
            }
            // Throws a FormatException when the text isn't a GUID.
            return new Guid(source.AsString());
        }
    }
}
