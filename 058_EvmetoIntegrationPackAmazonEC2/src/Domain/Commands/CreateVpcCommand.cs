/*
 * Creates a VPC from a CIDR block and a tenancy choice, both with defaults, and passes the
 * returned Vpc to a private helper that publishes six of its attributes.
 */
using Amazon.EC2.Model;
using Amazon.Runtime;
using Evmeto.IntegrationPack.Amazon.EC2.Common;

namespace Evmeto.IntegrationPack.Amazon.EC2.Domain.Commands
{
    public class CreateVpcCommand : CommandBase
    {
        protected override void DoDesign(IDesignContext context)
        {
            context.WithInput("CIDR Block").WithDefault("10.0.0.0/16");
            // The browser offers capitalised labels, and DoExecute lowercases the chosen one
            // before sending it.
            context.WithInput("Tenancy").WithListBrowser("Default", "Dedicated").WithDefault("Default");

            context.WithOutput("VPC ID");
            context.WithOutput("State");
            context.WithOutput("CIDR Block");
            context.WithOutput("DHCP Options ID");
            context.WithOutput("Tenancy");
            context.WithOutput("Default");
        }

        protected override ResponseMetadata DoExecute(IExecuteContext context)
        {
            var request = new CreateVpcRequest
                {
                    CidrBlock = context["CIDR Block"].AsString(),
                    InstanceTenancy = context["Tenancy"].AsString().ToLower()
                };

            var response = context.CreateVpc(request);
            Publish(context, response.Vpc);

            return response.ResponseMetadata;
        }

        private void Publish(IExecuteContext context, Vpc vpc)
        {
            // If the response has no Vpc, nothing is published, but the metadata is still
            // returned.
            if (vpc == null)
            {
                return;
            }

            context.Publish("VPC ID", vpc.VpcId);
            context.Publish("State", vpc.State);
            context.Publish("CIDR Block", vpc.CidrBlock);
            context.Publish("DHCP Options ID", vpc.DhcpOptionsId);
            context.Publish("Tenancy", vpc.InstanceTenancy);
            context.Publish("Default", vpc.IsDefault);
        }
    }
}
