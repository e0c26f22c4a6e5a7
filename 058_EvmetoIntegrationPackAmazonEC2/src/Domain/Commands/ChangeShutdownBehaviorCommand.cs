/*
 * Sets what an instance does when it shuts itself down, using ModifyInstanceAttribute with the
 * InstanceInitiatedShutdownBehavior attribute.
 */
using Amazon.EC2;
using Amazon.EC2.Model;
using Amazon.Runtime;
using Evmeto.IntegrationPack.Amazon.EC2.Common;

namespace Evmeto.IntegrationPack.Amazon.EC2.Domain.Commands
{
    public class ChangeShutdownBehaviorCommand : CommandBase
    {
        protected override void DoDesign(IDesignContext context)
        {
            context.WithInput("Instance ID");
            // The browser offers stop and terminate. The selected text is passed through AsString
            // unchanged as the attribute value.
            context.WithInput("Shutdown Behavior")
                .WithListBrowser("stop", "terminate");
        }

        protected override ResponseMetadata DoExecute(IExecuteContext context)
        {
            var request = new ModifyInstanceAttributeRequest
            {
                Attribute = InstanceAttributeName.InstanceInitiatedShutdownBehavior,
                InstanceId = context["Instance ID"].AsString(),
                Value = context["Shutdown Behavior"].AsString()
            };

            var response = context.ModifyInstanceAttribute(request);
            return response.ResponseMetadata;
        }
    }
}
