/*
 * Cancels an EC2 conversion task named by a single ID input. Nothing is published, and only the
 * call's response metadata is returned.
 */
using Amazon.EC2.Model;
using Amazon.Runtime;
using Evmeto.IntegrationPack.Amazon.EC2.Common;

namespace Evmeto.IntegrationPack.Amazon.EC2.Domain.Commands
{
    public class CancelConversionTaskCommand : CommandBase
    {
        protected override void DoDesign(IDesignContext context)
        {
            context.WithInput("Conversion Task ID");
        }

        protected override ResponseMetadata DoExecute(IExecuteContext context)
        {
            var request = new CancelConversionTaskRequest
            {
                ConversionTaskId = context["Conversion Task ID"].AsString()
            };

            var response = context.CancelConversionTask(request);
            return response.ResponseMetadata;
        }
    }
}
