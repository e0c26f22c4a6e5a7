/*
 * Detaches a network interface, given the interface ID and the instance ID. Because the EC2
 * request needs an attachment ID, GetAttachmentId first describes the instance, finds the
 * interface among its network interfaces, and reads that interface's attachment ID. Force is
 * optional and defaults to true.
 */
using System.Linq;
using Amazon.EC2.Model;
using Amazon.Runtime;
using Evmeto.IntegrationPack.Amazon.EC2.Common;

namespace Evmeto.IntegrationPack.Amazon.EC2.Domain.Commands
{
    public class DetachNetworkInterfaceCommand : CommandBase
    {
        protected override void DoDesign(IDesignContext context)
        {
            context.WithInput(Parameters.NetworkInterfaceId);
            context.WithInput(Parameters.InstanceId);
            context.WithInput(Parameters.Force).Optional().WithDefault(true).WithBooleanBrowser();
        }

        protected override ResponseMetadata DoExecute(IExecuteContext context)
        {
            var request = new DetachNetworkInterfaceRequest
            {
                AttachmentId = GetAttachmentId(context),
                Force = context[Parameters.Force].AsBoolean()
            };

            return context.DetachNetworkInterface(request).ResponseMetadata;
        }

        private static string GetAttachmentId(IExecuteContext context)
        {
            string instanceId = context[Parameters.InstanceId].AsString();
            var describeInstancesRequest = new DescribeInstancesRequest();
            describeInstancesRequest.InstanceIds.Add(instanceId);

            // Only the first reservation is examined; the request names a single instance ID, so
            // that instance can appear in at most that reservation.
            var response = context.DescribeInstances(describeInstancesRequest)
                                  .Reservations.FirstOrDefault();

            if (response == null)
            {
                throw ExceptionFactory.InstanceNotFoundException(instanceId);
            }

            // The instance is matched by ID rather than taken as the first entry. Each not-found
            // case throws before any detach request is sent.
            var instance = response.Instances.FirstOrDefault(x => x.InstanceId == instanceId);
            if (instance == null)
            {
                throw ExceptionFactory.InstanceNotFoundException(instanceId);
            }

            string networkInterfaceId = context[Parameters.NetworkInterfaceId].AsString();
            // The interface must be attached to the named instance; an interface ID belonging to
            // another instance fails here with NetworkInterfaceNotFoundException.
            var networkInterface = instance.NetworkInterfaces.FirstOrDefault(x => x.NetworkInterfaceId == networkInterfaceId);
            if (networkInterface == null)
            {
                throw ExceptionFactory.NetworkInterfaceNotFoundException(instanceId, networkInterfaceId);
            }

            return networkInterface.Attachment.AttachmentId;
        }
    }
}
