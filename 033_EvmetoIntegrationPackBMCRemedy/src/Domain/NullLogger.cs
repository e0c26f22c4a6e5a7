/*
 * Implements IActivityLogger with methods that discard every message and argument, for callers
 * that need a logger but want no output.
 */
using Evmeto.IntegrationPack.BMC.Remedy.Data;

namespace Evmeto.IntegrationPack.BMC.Remedy.Domain
{
    public class NullLogger : IActivityLogger
    {
        /// <summary>
        /// Private, so the shared Instance below is the only object of this type.
        /// </summary>
        private NullLogger()
        {
            
        }

        /// <summary>
        /// Created when the class is first used and shared by all callers; it holds no state.
        /// </summary>
        public static readonly IActivityLogger Instance = new NullLogger();

        public void LogInfo(string message, params object[] arguments)
        {
        }

        public void LogWarning(string message, params object[] arguments)
        {
        }

        public void LogError(string message, params object[] arguments)
        {
        }

        public void ReportInfo(string summary, string format, params object[] arguments)
        {
        }

        public void ReportWarning(string summary, string format, params object[] arguments)
        {
        }

        public void ReportError(string summary, string format, params object[] arguments)
        {
        }
    }
}
