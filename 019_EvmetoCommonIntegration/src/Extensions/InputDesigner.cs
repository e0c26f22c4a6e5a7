using Microsoft.SystemCenter.Orchestrator.Integration;

namespace Evmeto.Common.Integration.Extensions
{
    /// <summary>
    /// Designer wrapper for an activity input.
    /// </summary>
    /// <typeparam name="T">The type of the activity input.</typeparam>
    public class InputDesigner<T>
        where T : IActivityInput
    {
        private readonly T _activityInput;

        /// <summary>
        /// Create a new instance of the <see cref="InputDesigner{T}"/> class.
        /// </summary>
        /// <param name="activityInput">The activity input.</param>
        public InputDesigner(T activityInput)
        {
            // The wrapped input is stored but is never read by any of the code here.
            _activityInput = activityInput;
        }
    }
}
