namespace Evmeto.IntegrationPack.Azure.DevOps.Domain
{
    using System;
    using System.Globalization;
    using Common;

    /// <summary>
    /// Base class to be implemented by TFS command classes.
    /// </summary>
    public abstract class CommandBase
    {
        /// <summary>
        /// Designs the activity after properties have been changed.
        /// </summary>
        /// <param name="context">Provides access to inputs, outputs, and design-time values.</param>
        protected abstract void DoDesign(IDesignContext context);

        /// <summary>
        /// Executes the activity.
        /// </summary>
        /// <param name="context">Provides access to inputs, outputs, and run-time values.</param>
        protected abstract void DoExecute(IExecuteContext context);

        /// <summary>
        /// Runs before DoExecute on every Execute, so an exception thrown here stops the activity
        /// before any work is done.
        /// </summary>
        protected abstract void DoValidate(IExecuteContext context);

        /// <summary>
        /// Designs the activity after properties have been changed.
        /// </summary>
        /// <param name="context">Provides access to inputs, outputs, and design-time values.</param>
        public void Design(IDesignContext context)
        {
            DoDesign(context);
        }

        /// <summary>
        /// Executes the action.
        /// </summary>
        /// <param name="context">Provides access to inputs, filters, outputs, and run-time values.</param>
        public void Execute(IExecuteContext context)
        {
            // Validation must come first so that missing inputs are reported before any call to
            // the service.
            DoValidate(context);
            DoExecute(context);
        }

        /// <summary>
        /// Validates the specified property.
        /// </summary>
        /// <param name="context">Provides access to inputs, outputs, and run-time values.</param>
        /// <param name="propertyName">The property name to validate.</param>
        protected void ValidateProperty(IExecuteContext context, string propertyName)
        {
            // A missing input resolves to a null value, so an absent property and an empty string
            // are rejected alike.
            if (string.IsNullOrEmpty(context[propertyName].AsString()))
            {
                throw new ApplicationException(string.Format(CultureInfo.InvariantCulture, "{0} has not been specified.", propertyName));
            }
        }
    }
}
