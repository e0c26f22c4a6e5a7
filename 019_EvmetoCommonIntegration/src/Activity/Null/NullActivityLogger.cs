/*
 * An IActivityLogger that ignores every log and report call, for code that needs a logger but has
 * nowhere to send messages. Its arguments are never formatted.
 */
using Evmeto.Common.Integration.Activity.Log;
using System;

namespace Evmeto.Common.Integration.Activity.Null
{
    public class NullActivityLogger : IActivityLogger
    {
        private NullActivityLogger()
        {
        }

        /// <summary>
        /// Typed as the interface, so callers can hold it anywhere an IActivityLogger is expected.
        /// </summary>
        public static readonly IActivityLogger Instance = new NullActivityLogger();

        public void LogInfo(string message, params Object[] arguments)
        {
        }

        public void LogWarning(string message, params Object[] arguments)
        {
        }

        public void LogError(string message, params Object[] arguments)
        {
        }

        /// <summary>
        /// The summary, the format and the arguments are all discarded; nothing is formatted.
        /// </summary>
        public void ReportInfo(string summary, string format, params Object[] arguments)
        {
        }

        public void ReportWarning(string summary, string format, params Object[] arguments)
        {
        }

        public void ReportError(string summary, string format, params Object[] arguments)
        {
        }
    }
}
