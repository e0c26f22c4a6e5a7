/*
 * Replaces an instance's user data with the given text through ModifyInstanceAttribute using the
 * UserData attribute. Nothing is published.
 */
using Amazon.EC2;
using Amazon.EC2.Model;
using Amazon.Runtime;
using Evmeto.IntegrationPack.Amazon.EC2.Common;

namespace Evmeto.IntegrationPack.Amazon.EC2.Domain.Commands
{
    public class ChangeUserDataCommand : CommandBase
    {
        protected override void DoDesign(IDesignContext context)
        {
            context.WithInput("Instance ID");
            context.WithInput("User Data");
        }

        protected override ResponseMetadata DoExecute(IExecuteContext context)
        {
            // Value receives the text exactly as AsString returns it. This code applies no Base64
            // or other encoding.
            var request = new ModifyInstanceAttributeRequest
            {
                InstanceId = context["Instance ID"].AsString(),
                Attribute = InstanceAttributeName.UserData,
                Value = context["User Data"].AsString()
            };

            var response = context.ModifyInstanceAttribute(request);
            return response.ResponseMetadata;
        }
    }
}
