/*
 * A do-nothing command that declares no inputs or outputs and returns empty response metadata,
 * shared through the static Instance.
 */
using Amazon.Runtime;
using Evmeto.IntegrationPack.Amazon.EC2.Common;

namespace Evmeto.IntegrationPack.Amazon.EC2.Domain.Commands
{
    public class NullCommand : CommandBase
    {
        public static readonly NullCommand Instance = new NullCommand();

        protected override void DoDesign(IDesignContext context)
        {
        }

        protected override ResponseMetadata DoExecute(IExecuteContext context)
        {
            return new ResponseMetadata();
        }
    }
}
