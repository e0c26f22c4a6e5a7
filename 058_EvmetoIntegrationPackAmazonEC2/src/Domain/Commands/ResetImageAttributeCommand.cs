/*
 * Resets the launch permission attribute of an AMI, taking only the image ID as input and
 * returning the response metadata.
 */
using System;
using Amazon.EC2;
using Amazon.EC2.Model;
using Evmeto.IntegrationPack.Amazon.EC2.Common;

namespace Evmeto.IntegrationPack.Amazon.EC2.Domain.Commands
{
	public class ResetImageAttributeCommand : CommandBase
    {
        protected override void DoDesign(IDesignContext context)
        {
            context.WithInput("AMI ID");
        }

        protected override global::Amazon.Runtime.ResponseMetadata DoExecute(IExecuteContext context)
        {
            var amiId = context["AMI ID"].AsString();

            // The attribute name is fixed to "launchPermission", so no input can make this command
            // reset a different image attribute.
            var request = new ResetImageAttributeRequest
            {
                ImageId = amiId,
                Attribute = new ResetImageAttributeName("launchPermission")
            };

            var response = context.ResetImageAttribute(request);

            return response.ResponseMetadata;
        }
    }
}
