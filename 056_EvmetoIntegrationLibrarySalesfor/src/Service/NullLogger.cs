/*
 * Implements ILogger with every method left empty, so log and report calls are accepted and
 * discarded; it can be passed where an ILogger is required and no output is wanted.
 */
namespace Evmeto.IntegrationLibrary.Salesforce.Service
{
    public class NullLogger: ILogger
    {
        #region Implementation of ILogger

        public void LogInfo(string message, params object[] arguments)
        {
        }

        public void LogWarning(string message, params object[] arguments)
        {
        }

        public void LogError(string message, params object[] arguments)
        {
        }

        /// <summary>
        /// Report methods take a summary as well as the message; both are ignored.
        /// </summary>
        public void ReportInfo(string summary, string message, params object[] arguments)
        {
        }

        public void ReportWarning(string summary, string message, params object[] arguments)
        {
        }

        public void ReportError(string summary, string message, params object[] arguments)
        {
        }

        #endregion
    }
}
