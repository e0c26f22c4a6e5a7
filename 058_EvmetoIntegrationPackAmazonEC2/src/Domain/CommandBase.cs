using Amazon.Runtime;
using Evmeto.IntegrationPack.Amazon.EC2.Common;

namespace Evmeto.IntegrationPack.Amazon.EC2.Domain
{
    public abstract class CommandBase : ICommand
    {
        /// <summary>
        /// Commands add to a request's lists and read a response's lists as they come, which
        /// AWSSDK 4 leaves null unless it is told to create them.
        /// </summary>
        static CommandBase()
        {
            global::Amazon.AWSConfigs.InitializeCollections = true;
        }

        /// <summary>
        /// The request ID output is always declared after the subclass's own outputs.
        /// </summary>
        public void Design(IDesignContext context)
        {
            this.DoDesign(context);
            context.WithOutput("Request ID");
        }

        protected abstract void DoDesign(IDesignContext context);

        public void Execute(IExecuteContext context)
        {
            var response = this.DoExecute(context);
            // A null response publishes nothing, and a null request ID is published as an empty
            // string.
            if (response != null)
            {
                context.Publish("Request ID", response.RequestId ?? string.Empty);
            }
        }

        protected abstract ResponseMetadata DoExecute(IExecuteContext context);
    }
}
