/*
 * Concrete ExecuteContext whose log name is a plain settable property that starts as an empty
 * string.
 */
namespace Evmeto.Common.Integration.Activity.Context1
{
    using Microsoft.SystemCenter.Orchestrator.Integration;

    public class BasicExecuteContext : ExecuteContext
    {
        private string _logName = string.Empty;

        public BasicExecuteContext(IActivityRequest activityRequest, IActivityResponse activityResponse) : base(activityRequest, activityResponse)
        {
        }

        /// <summary>
        /// ExecuteContext reads LogName only when the first log or report call creates the logger,
        /// so set it before logging anything.
        /// </summary>
        public override string LogName
        {
            get { return _logName; }
            set { _logName = value; }
        }
    }
}
