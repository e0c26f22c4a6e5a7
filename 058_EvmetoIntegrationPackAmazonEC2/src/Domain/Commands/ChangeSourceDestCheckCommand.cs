/*
 * Toggles source/destination checking on an instance through ModifyInstanceAttribute with the
 * SourceDestCheck attribute.
 */
using Amazon.EC2;
using Amazon.EC2.Model;
using Amazon.Runtime;
using Evmeto.IntegrationPack.Amazon.EC2.Common;

namespace Evmeto.IntegrationPack.Amazon.EC2.Domain.Commands
{
    public class ChangeSourceDestCheckCommand : CommandBase
    {
        protected override void DoDesign(IDesignContext context)
        {
            context.WithInput("Instance ID");
            // No default is set here, while the network-interface variant defaults to true.
            context.WithInput("Source/Dest. Check").WithBooleanBrowser();
        }

        protected override ResponseMetadata DoExecute(IExecuteContext context)
        {
            // The boolean input is read with AsString and sent as text in Value, not converted
            // with AsBoolean.
            var request = new ModifyInstanceAttributeRequest
            {
                Attribute = InstanceAttributeName.SourceDestCheck,
                InstanceId = context["Instance ID"].AsString(),
                Value = context["Source/Dest. Check"].AsString()
            };

            var response = context.ModifyInstanceAttribute(request);
            return response.ResponseMetadata;
        }
    }
}
