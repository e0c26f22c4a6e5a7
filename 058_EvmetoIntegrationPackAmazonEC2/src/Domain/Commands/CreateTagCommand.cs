/*
 * Adds one tag, made of a key and a value, to one EC2 resource by ID and publishes no outputs; the
 * request's Resources and Tags lists each get exactly one entry.
 */
using Amazon.EC2.Model;
using Amazon.Runtime;
using Evmeto.IntegrationPack.Amazon.EC2.Common;

namespace Evmeto.IntegrationPack.Amazon.EC2.Domain.Commands
{
    public class CreateTagCommand : CommandBase
    {
        protected override void DoDesign(IDesignContext context)
        {
            context.WithInput("Resource ID");
            context.WithInput("Tag Key");
            context.WithInput("Tag Value");
        }

        protected override ResponseMetadata DoExecute(IExecuteContext context)
        {
            var request = new CreateTagsRequest();
            request.Resources.Add(context["Resource ID"].AsString());

            request.Tags.Add(new Tag
                {
                    Key = context["Tag Key"].AsString(), 
                    Value = context["Tag Value"].AsString() ?? string.Empty
                });

            return context.CreateTags(request).ResponseMetadata;
        }
    }
}
