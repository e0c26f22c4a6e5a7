/*
 * Removes one tag from one EC2 resource: DoDesign declares the resource ID, tag key and an
 * optional tag value, and DoExecute packs them into a DeleteTags request with a single resource
 * and a single tag, then returns its metadata.
 */
using Amazon.Runtime;
using Evmeto.IntegrationPack.Amazon.EC2.Common;
using Evmeto.IntegrationPack.Amazon.EC2.Extensions;

namespace Evmeto.IntegrationPack.Amazon.EC2.Domain.Commands
{
    class DeleteTagCommand : CommandBase
    {
        protected override void DoDesign(IDesignContext context)
        {
            context.WithInput("Resource ID");
            context.WithInput("Tag Key");
            context.WithInput("Tag Value").Optional();
        }

        protected override ResponseMetadata DoExecute(IExecuteContext context)
        {
            var request = new global::Amazon.EC2.Model.DeleteTagsRequest();
            request.Resources.Add(context["Resource ID"].AsString());
            // Value is null when Tag Value was not supplied, but an empty string when it was
            // supplied and read back as null, so the two cases reach the request as different
            // values.
            request.Tags.Add(new global::Amazon.EC2.Model.Tag
            {
                Key = context["Tag Key"].AsString(),
                Value = context.HasInput("Tag Value") ? (context["Tag Value"].AsString() ?? string.Empty) : null
            });

            var response = context.DeleteTags(request);
            return response.ResponseMetadata;
        }
    }
}
