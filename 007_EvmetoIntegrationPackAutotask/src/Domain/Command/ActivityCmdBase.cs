/*
 * Base for Autotask activity commands. Design work is passed straight to the subclass, while
 * execution validates inputs first and then publishes whatever publisher the subclass returns.
 * Shared helpers check required inputs and integer bounds and throw domain exceptions on failure.
 */
using Evmeto.IntegrationPack.Autotask.Context;
using Evmeto.IntegrationPack.Autotask.Publisher;

namespace Evmeto.IntegrationPack.Autotask.Domain.Command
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
            // Validation runs before DoExecute, so bad input throws before any service call is
            // made.
            Validate(ctx);
            DoExecute(ctx).Publish(ctx.ActivityResponse);
        }

        protected abstract void DoDesign(IDesignContext ctx);

        protected abstract IPublisher DoExecute(IExecuteContext ctx);

        protected abstract void Validate(IExecuteContext ctx);

        protected void ValidateRequiredInput(string inputName, string activityName, IExecuteContext ctx)
        {
            // Throws when the named input is null or empty, and the message names both the input
            // and the activity.
            if (ctx.IsNullOrEmpty(inputName))
            {
                throw ExceptionFactory.MissingRequiredInput(inputName, activityName);
            }
        }

        public static void ValidateMaxValue(string inputName, IExecuteContext ctx, int maxValue)
        {
            // Only the upper bound is checked here. Values below the minimum need
            // ValidateMinValue.
            if (ctx[inputName].AsInt32() > maxValue)
            {
                throw ExceptionFactory.ValueTooLargeException(inputName, maxValue);
            }
        }

        public static void ValidateMinValue(string inputName, Evmeto.Common.Integration.Activity.Context2.IInputContext ctx, int minValue)
        {
            if (ctx[inputName].AsInt32() < minValue)
            {
                throw ExceptionFactory.ValueTooSmallException(inputName, minValue);
            }
        }


        /// <summary>
        /// Creates a new publisher on each access, for commands that publish nothing.
        /// </summary>
        protected static NullPublisher NullPublisher => new NullPublisher();
    }
}
