namespace Evmeto.IntegrationPack.BMC.EnterpriseEventManager.Domain
{
    /// <summary>
    /// Represents an execution context for a specific activity.
    /// </summary>
    public interface IExecutionContext
    {
        /// <summary>
        /// Both input sets are required arguments; an activity with no optional inputs passes an
        /// empty set.
        /// </summary>
        void ExecuteActivity(IActivityInputs requiredInputs, IActivityInputs optionalInputs, string activityName);
    }
}
