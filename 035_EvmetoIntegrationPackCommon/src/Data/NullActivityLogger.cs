/*
 * Discards every log and report call, giving code that needs an IActivityLogger a do-nothing
 * target through one shared Instance.
 */
namespace Evmeto.IntegrationPack.Common.Data
{
    public class NullActivityLogger : IActivityLogger
    {
        public static readonly IActivityLogger Instance = new NullActivityLogger();

        /// <summary>
        /// Being private, this constructor leaves Instance as the only object of the type.
        /// </summary>
        private NullActivityLogger()
        {
        }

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
