/*
 * Gives activity commands a fixed template: Design passes straight to the subclass's DoDesign,
 * while Execute runs Validate, then DoExecute, and sends the publisher that DoExecute returns into
 * the context's activity response. Subclasses supply the three abstract steps and can reuse the
 * input checks and the NullPublisher helper.
 */
using Evmeto.IntegrationPack.Microsoft.Dynamics.Context;
using Evmeto.IntegrationPack.Microsoft.Dynamics.Publisher;

namespace Evmeto.IntegrationPack.Microsoft.Dynamics.Command
{
    public abstract class ActivityCmdBase : IActivityCmd
    {
        public string Name { get; set; }

        public void Design(IDesignContext ctx)
        {
            DoDesign(ctx);
        }

        public void Execute(IExecuteContext ctx)
        {
            // Validation runs first, so a throw here means DoExecute never runs and nothing is
            // published.
            Validate(ctx);

            var publisher = DoExecute(ctx);
            publisher.Publish(ctx.ActivityResponse);
        }

        protected abstract void DoDesign(IDesignContext ctx);
        protected abstract IPublisher DoExecute(IExecuteContext ctx);
        protected abstract void Validate(IExecuteContext ctx);

        protected void ValidateRequiredInput(string inputName, IInputContext ctx)
        {
            if (ctx.IsNullOrEmpty(inputName))
            {
                throw ExceptionFactory.MissingRequiredInputException(Name, inputName);
            }
        }

        public static void ValidateMinValue(string inputName, IInputContext ctx, int minValue)
        {
            if (ctx[inputName].AsInt32() < minValue)
            {
                throw ExceptionFactory.ValueTooSmallException(inputName, minValue);
            }
        }

        protected static NullPublisher NullPublisher => new NullPublisher();
    }
}
