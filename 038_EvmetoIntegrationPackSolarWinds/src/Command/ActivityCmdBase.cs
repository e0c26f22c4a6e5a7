/*
 * Base for activity commands, arranged as a template. Design forwards to DoDesign. Execute runs
 * Validate, then DoExecute, then publishes whatever publisher DoExecute returns to the activity
 * response. Subclasses supply the three abstract steps and can use the input checks here, which
 * throw runbook exceptions.
 */
using Evmeto.IntegrationPack.SolarWinds.Context;
using Evmeto.IntegrationPack.SolarWinds.Publisher;

namespace Evmeto.IntegrationPack.SolarWinds.Command
{
    public abstract class ActivityCmdBase: IActivityCmd
    {

        #region IActivityCmd Members

        public string Name { get; set; }

        public void Design(IDesignContext ctx)
        {
            DoDesign(ctx);
        }

        public void Execute(IExecuteContext ctx)
        {
            // Validate runs first, so a missing input stops the activity before DoExecute reaches
            // the service. An exception here means nothing is published.
            Validate(ctx);
            var publisher = DoExecute(ctx);
            publisher.Publish(ctx.ActivityResponse);
        }

        protected abstract void DoDesign(IDesignContext ctx);
        protected abstract IPublisher DoExecute(IExecuteContext ctx);
        protected abstract void Validate(IExecuteContext ctx);

        protected void ValidateRequiredInput(string inputName, IInputContext ctx)
        {
            if(ctx.IsNullOrEmpty(inputName))
            {
                // The message names the command through Name; if Name was never set, that slot
                // comes out empty.
                throw ExceptionFactory.MissingRequiredInputException(Name, inputName);
            }
        }

        public static void ValidateMinValue(string inputName, IInputContext ctx, int minValue)
        {
            var ip = ctx[inputName];
            if(ip.AsInt32() < minValue)
            {
                throw ExceptionFactory.ValueTooSmallException(inputName, minValue);
            }
        }

        /// <summary>
        /// This property builds a new NullPublisher on every read. DoExecute returns it when there
        /// is nothing to publish.
        /// </summary>
        protected static NullPublisher NullPublisher => new NullPublisher();
        #endregion
    }
}
