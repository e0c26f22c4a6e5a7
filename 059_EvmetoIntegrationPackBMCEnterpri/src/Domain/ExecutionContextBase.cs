namespace Evmeto.IntegrationPack.BMC.EnterpriseEventManager.Domain
{
    using System.Globalization;

    using Evmeto.IntegrationPack.BMC.EnterpriseEventManager.Activities;

    /// <summary>
    /// This class is responsible for some of the boilerplate requirements of execution - begining and finishing an activity,
    /// checking the license.  It will also log all of the execution activites of an activity.
    /// </summary>
    public abstract class ExecutionContextBase : IExecutionContext
    {
        /// <summary>
        /// Executes the core logic of the activity - this is abstract so that it can be provided by subclasses.
        /// </summary>
        /// <param name="requiredInputs">The required inputs.</param>
        /// <param name="optionalInputs">The optional inputs.</param>
        protected abstract void ExecuteActivity(IActivityInputs requiredInputs, IActivityInputs optionalInputs);

        /// <summary>
        /// Initializes a new instance of the <see cref="ExecutionContextBase"/> class.
        /// </summary>
        /// <param name="activityLogger">The activity logger.</param>
        protected ExecutionContextBase(IActivityLogger activityLogger)
        {
            Logger = activityLogger;
        }

        /// <summary>
        /// Executes the activity.  This is broken into occasional abstract methods to allow it to be extended
        /// for more specialized purpsoes.
        /// </summary>
        /// <param name="requiredInputs">The required inputs.</param>
        /// <param name="optionalInputs">The optional inputs.</param>
        /// <param name="activityName">Name of the activity.</param>
        public virtual void ExecuteActivity(IActivityInputs requiredInputs, IActivityInputs optionalInputs,
            string activityName)
        {
            // The licence is checked before the inputs, so an unlicensed run fails before any
            // input error is reported. Both checks run before the start is logged, so a failure at
            // either step leaves no start entry.
            ValidateLicense();

            ValidateInputs(requiredInputs);

            LogActivityStart(activityName);

            // If the activity throws, the exception passes straight through and the end is never
            // logged. A start entry with no matching end therefore marks a failed run.
            ExecuteActivity(requiredInputs, optionalInputs);

            LogActivityEnd(activityName);
        }

        #region Private Methods
        private static void ValidateLicense()
        {
            LicenseValidator.ValidateLicense("9DAA230A-16C4-4143-B1EE-CD1D2E04C863", "IntegrationPackforBMCEnterpriseEventManager.kal");
        }

        private static void ValidateInputs(IActivityInputs inputs)
        {
            inputs.Validate();
        }

        private void LogActivityStart(string activityName)
        {
            Logger.LogInfo(string.Format(CultureInfo.InvariantCulture, "Starting execution of activity {0}", activityName));
        }

        private void LogActivityEnd(string activityName)
        {
            Logger.LogInfo(string.Format(CultureInfo.InvariantCulture, "Finished execution of activity {0}", activityName));
        }
        #endregion

        /// <summary>
        /// The activity logger.
        /// </summary>
        protected IActivityLogger Logger { get; private set; }
    }
}
