/*
 * Sets an instance's DisableApiTermination attribute from a boolean input through
 * ModifyInstanceAttribute and returns only the response metadata.
 */
using Amazon.EC2;
using Amazon.EC2.Model;
using Amazon.Runtime;
using Evmeto.IntegrationPack.Amazon.EC2.Common;

namespace Evmeto.IntegrationPack.Amazon.EC2.Domain.Commands
{
    public class ChangeTerminationProtectionCommand : CommandBase
    {
        protected override void DoDesign(IDesignContext context)
        {
            context.WithInput("Instance ID");
            // The chosen value goes directly to the DisableApiTermination attribute as text, with
            // no inversion in between.
            context.WithInput("Disable Termination Protection").WithBooleanBrowser();
        }

        protected override ResponseMetadata DoExecute(IExecuteContext context)
        {
            var request = new ModifyInstanceAttributeRequest
            {
                Attribute = InstanceAttributeName.DisableApiTermination,
                InstanceId = context["Instance ID"].AsString(),
                Value = context["Disable Termination Protection"].AsString()
            };

            var response = context.ModifyInstanceAttribute(request);
            return response.ResponseMetadata;
        }
    }
}
