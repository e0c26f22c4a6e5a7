/*
 * A do-nothing ILogger that AutotaskService uses when built without a logger; every method
 * discards its input.
 */
using System.Diagnostics.CodeAnalysis;

namespace Evmeto.IntegrationLibrary.Autotask.Service
{
    public class NullLogger : ILogger
    {
        /// <summary>
        /// One shared instance; the private constructor stops other code from making more.
        /// </summary>
        public static readonly ILogger Instance = new NullLogger();

        private NullLogger()
        {
            
        }

        public void LogInfo(string message)
        {
        }

        public void LogWarning(string message)
        {
        }

        public void LogError(string message)
        {
        }

        public void ReportInfo(string summary, string message)
        {
        }

        public void ReportWarning(string summary, string message)
        {
        }

        public void ReportError(string summary, string message)
        {
        }
    }
}
