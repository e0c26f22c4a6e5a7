/*
 * Changes an instance's type by sending ModifyInstanceAttribute with the InstanceType attribute
 * and the chosen value. No outputs are published.
 */
using Amazon.EC2;
using Amazon.EC2.Model;
using Amazon.Runtime;
using Evmeto.IntegrationPack.Amazon.EC2.Common;
using Evmeto.IntegrationPack.Amazon.EC2.Extensions;

namespace Evmeto.IntegrationPack.Amazon.EC2.Domain.Commands
{
    public class ChangeInstanceTypeCommand : CommandBase
    {
        protected override void DoDesign(IDesignContext context)
        {
            context.WithInput("Instance ID");

            // The instance-type browser supplies the choices. AsInstanceType reads the picked
            // value when the command executes.
            context.WithInput("Instance Type")
                .WithInstanceTypeBrowser();
        }

        protected override ResponseMetadata DoExecute(IExecuteContext context)
        {
            // Attribute selects which instance setting Value replaces. The other instance commands
            // in this folder reuse this request type with a different attribute.
            var request = new ModifyInstanceAttributeRequest
            {
                Attribute = InstanceAttributeName.InstanceType,
                InstanceId = context["Instance ID"].AsString(),
                Value = context["Instance Type"].AsInstanceType()
            };

            var response = context.ModifyInstanceAttribute(request);
            return response.ResponseMetadata;
        }
    }
}
