/*
 * Base for activity commands: Design passes straight to DoDesign, while Execute runs Validate,
 * then DoExecute, then hands the returned publisher the context's activity response. Subclasses
 * supply those three hooks and use the shared input checks, which throw before any work starts.
 */
using Evmeto.IntegrationPack.Ivanti.Context;
using Evmeto.IntegrationPack.Ivanti.Publisher;

namespace Evmeto.IntegrationPack.Ivanti.Domain.Command
{
    public abstract class ActivityCmdBase : IActivityCmd
    {
        public string Name { get; set; }

        public void Design(IDesignContext ctx)
        {
            DoDesign(ctx);
        }

        protected abstract void DoDesign(IDesignContext ctx);

        public void Execute(IExecuteContext ctx)
        {
            Validate(ctx);
            // Validate runs first, so a missing or out-of-range input throws before DoExecute
            // calls any service; DoExecute must return a non-null publisher because Publish is
            // called on it.
            DoExecute(ctx).Publish(ctx.ActivityResponse);
        }

        protected abstract IPublisher DoExecute(IExecuteContext ctx);
        protected abstract void Validate(IExecuteContext ctx);

        protected void ValidateRequiredInput(string inputName, string activityName, IInputContext ctx)
        {
            if (ctx.IsNullOrEmpty(inputName))
            {
                throw ExceptionFactory.MissingRequiredInput(inputName, activityName);
            }
        }

        public static void ValidateMaxValue(string inputName, IInputContext ctx, int maxValue)
        {
            // The bound is inclusive: with maxValue 100, an input of 100 passes and 101 throws;
            // ValidateMinValue works the same way.
            if (ctx[inputName].AsInt32() > maxValue)
            {
                throw ExceptionFactory.ValueTooLargeException(inputName, maxValue);
            }
        }

        public static void ValidateMinValue(string inputName, IInputContext ctx, int minValue)
        {
            if (ctx[inputName].AsInt32() < minValue)
            {
                throw ExceptionFactory.ValueTooSmallException(inputName, minValue);
            }
        }

        /// <summary>
        /// Returns a new NullPublisher on each access, for DoExecute results that publish nothing.
        /// </summary>
        protected static NullPublisher NullPublisher => new NullPublisher();
    }
}
