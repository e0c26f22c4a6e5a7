/*
 * Resets an instance's source/destination check attribute, given only the instance ID, and returns
 * the response metadata from the call.
 */
using System;
using Amazon.EC2;
using Amazon.EC2.Model;
using Evmeto.IntegrationPack.Amazon.EC2.Common;

namespace Evmeto.IntegrationPack.Amazon.EC2.Domain.Commands
{
	public class ResetInstanceAttributeCommand : CommandBase
    {
        protected override void DoDesign(IDesignContext context)
        {
            context.WithInput("Instance ID");
        }

        protected override global::Amazon.Runtime.ResponseMetadata DoExecute(IExecuteContext context)
        {
            var instanceId = context["Instance ID"].AsString();

            // The attribute is built from the fixed string "sourceDestCheck" rather than taken
            // from an input, so resetting any other instance attribute needs a different command.
            var request = new ResetInstanceAttributeRequest
            {
                InstanceId = instanceId,
                Attribute = new InstanceAttributeName("sourceDestCheck")
            };

            var response = context.ResetInstanceAttribute(request);

            return response.ResponseMetadata;
        }
    }
}
