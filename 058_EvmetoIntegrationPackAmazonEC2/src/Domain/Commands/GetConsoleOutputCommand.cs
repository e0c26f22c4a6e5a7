/*
 * Fetches an instance's console output. The Instance ID input goes into one GetConsoleOutput
 * request. The instance ID, timestamp and output text from the response are then published under
 * the three names declared in DoDesign.
 */
using Amazon.EC2.Model;
using Amazon.Runtime;
using Evmeto.IntegrationPack.Amazon.EC2.Common;

namespace Evmeto.IntegrationPack.Amazon.EC2.Domain.Commands
{
    public class GetConsoleOutputCommand : CommandBase
    {
        protected override void DoDesign(IDesignContext context)
        {
            context.WithInput("Instance ID");

            context.WithOutput("Instance ID");
            context.WithOutput("Timestamp").AsDateTime();
            context.WithOutput("Console Output");
        }

        protected override ResponseMetadata DoExecute(IExecuteContext context)
        {
            var request = new GetConsoleOutputRequest
            {
                InstanceId = context["Instance ID"].AsString()
            };
            var response = context.GetConsoleOutput(request);

            context.Publish("Instance ID", response.InstanceId);
            context.Publish("Timestamp", response.Timestamp);
            // The output text is published exactly as response.Output holds it; nothing here
            // transforms it.
            context.Publish("Console Output", response.Output);

            return response.ResponseMetadata;
        }
    }
}
