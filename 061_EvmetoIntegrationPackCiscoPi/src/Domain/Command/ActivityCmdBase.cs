/*
 * Base for activity commands. Design passes straight to the subclass's input and output setup.
 * Execute runs Validate, then DoExecute, then publishes through the publisher that DoExecute
 * returns, so a validation failure throws before any query is sent.
 */
namespace Evmeto.IntegrationPack.Cisco.Pi.Domain.Command
{
    public abstract class ActivityCmdBase : IActivityCmd
    {
        protected abstract void DoDesign(IDesignContext ctx);
        protected abstract IPublisher DoExecute(IExecuteContext ctx);
        protected abstract void Validate(IExecuteContext ctx);

        public string Name { get; set; }

        public void Design(IDesignContext ctx)
        {
            DoDesign(ctx);
        }

        public void Execute(IExecuteContext ctx)
        {
            Validate(ctx);
            IPublisher publisher = DoExecute(ctx);
            publisher.Publish(ctx.ActivityResponse);
        }

        protected void ValidateRequiredInput(string inputName, IInputContext ctx)
        {
            if (ctx.IsNullOrEmpty(inputName))
            {
                throw ExceptionFactory.MissingRequiredInputException(Name, inputName);
            }
        }

        /// <summary>
        /// Throws when the input, read as Int32, is below minValue, and an equal value passes: with
        /// minValue 15, an input of 14 throws and 15 is accepted.
        /// </summary>
        public static void ValidateMinValue(string inputName, IInputContext ctx, int minValue)
        {
            if (ctx[inputName].AsInt32() < minValue)
            {
                throw ExceptionFactory.ValueTooSmallException(inputName, minValue);
            }
        }
    }
}
