/*
 * Sets a volume's auto-enable-IO attribute through one ModifyVolumeAttribute call and returns only
 * the response metadata.
 */
using Amazon.EC2.Model;
using Amazon.Runtime;
using Evmeto.IntegrationPack.Amazon.EC2.Common;

namespace Evmeto.IntegrationPack.Amazon.EC2.Domain.Commands
{
    public class ModifyVolumeAttributeCommand : CommandBase
    {
        protected override void DoDesign(IDesignContext context)
        {
            context.WithInput("Volume ID");
            // The input defaults to false and is not marked optional, so an explicit true or false
            // is assigned to AutoEnableIO on every run.
            context.WithInput("Auto Enable IO").WithDefault(false).WithBooleanBrowser();
        }

        protected override ResponseMetadata DoExecute(IExecuteContext context)
        {
            var request = new ModifyVolumeAttributeRequest
            {
                AutoEnableIO = context["Auto Enable IO"].AsBoolean(),
                VolumeId = context["Volume ID"].AsString()
            };

            var response = context.ModifyVolumeAttribute(request);

            return response.ResponseMetadata;
        }
    }
}
