/*
 * Template for PowerCLI activity commands: Design forwards to DoDesign, while Execute validates
 * the inputs, runs DoExecute and publishes whatever publisher it returns to the activity response.
 */
using Evmeto.IntegrationLibrary.Vmware.Vsphere.Service;
using Evmeto.IntegrationPack.Vmware.Vsphere.Context;
using Evmeto.IntegrationPack.Vmware.Vsphere.Publisher;

namespace Evmeto.IntegrationPack.Vmware.Vsphere.CommandPowerCli
{
    public abstract class ActivityCmdPowerCli : IActivityCmdPowerCli
    {
        public string Name { get; set; }

        protected abstract void DoDesign(IDesignContextPowerCli ctx);
        protected abstract IPublisher DoExecute(IExecuteContextPowerCli ctx);
        protected abstract void Validate(IExecuteContextPowerCli ctx);

        public void Design(IDesignContextPowerCli ctx)
        {
            DoDesign(ctx);
        }

        public void Execute(IExecuteContextPowerCli ctx)
        {
            // Validation comes first, so a missing or bad input throws before any script work
            // starts or anything is published.
            Validate(ctx);
            DoExecute(ctx).Publish(ctx.ActivityResponse);
        }

        protected void ValidateRequiredInput(string inputName, IInputContext ctx)
        {
            if (ctx.IsNullOrEmpty(inputName))
            {
                throw ExceptionFactory.MissingRequiredInputException(Name, inputName);
            }
        }

        public static void ValidateMinValue(string inputName, IInputContext ctx, int minValue)
        {
            // Reads the input as Int32 and throws when it is below minValue; an equal value
            // passes, so a minValue of 1 rejects 0 but accepts 1.
            if (ctx[inputName].AsInt32() < minValue)
            {
                throw ExceptionFactory.ValueTooSmallException(inputName, minValue);
            }
        }

        /// <summary>
        /// Creates a new NullPublisher on every read.
        /// </summary>
        protected static NullPublisher NullPublisher => new NullPublisher();
    }
}
