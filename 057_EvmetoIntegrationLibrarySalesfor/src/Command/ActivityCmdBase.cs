namespace Evmeto.IntegrationLibrary.Salesforce.Ip.Common.Command
{
    using Evmeto.IntegrationLibrary.Salesforce.Ip.Common.Context;
    using Evmeto.IntegrationLibrary.Salesforce.Ip.Common.Publisher;

    /// <summary>
    /// Base for activity commands: design builds the activity's schema; execute validates inputs,
    /// then runs and publishes.
    /// </summary>
    public abstract class ActivityCmdBase : IActivityCmd
    {
        public string Name { get; set; }

        public void Design(IDesignContext ctx)
        {
            DoDesign(ctx);
        }

        public void Execute(IExecuteContext ctx)
        {
            // Validation runs before DoExecute so inconsistent inputs fail before any service
            // call.
            Validate(ctx);
            DoExecute(ctx).Publish(ctx.ActivityResponse);
        }

        protected abstract void DoDesign(IDesignContext ctx);

        protected abstract IPublisher DoExecute(IExecuteContext ctx);

        /// <summary>
        /// Validate<br/>
        /// Performs additional validation that the inputs are consistent. <br/>
        /// This can be the first place that error can be thrown, but conceptually it shouldn't 
        /// be here! Most of the time in this place it's about combination of inputs options:
        /// For example: one of the inputs is mandatory wee need to check that at least one option was defined. <br/>
        /// This function should not perform any I/O operations.
        /// </summary>
        /// <param name="ctx"></param>
        protected abstract void Validate(IExecuteContext ctx);

        protected void ValidateRequiredInput(string inputName, IInputContext ctx)
        {
            if (ctx.IsNullOrEmpty(inputName))
            {
                // Name is used in the message, so it should be set before Execute.
                throw ExceptionFactory.MissingRequiredInputException(Name, inputName);
            }
        }

        /// <summary>
        /// Each read creates a new publisher.
        /// </summary>
        protected static NullPublisher NullPublisher => new NullPublisher();

        public static void ValidateMinValue(string inputName, IInputContext ctx, int minValue)
        {
            // Throws on values below minValue; minValue itself passes.
            if (ctx[inputName].AsInt32() < minValue)
            {
                throw ExceptionFactory.ValueTooSmallException(inputName, minValue);
            }
        }
    }
}
