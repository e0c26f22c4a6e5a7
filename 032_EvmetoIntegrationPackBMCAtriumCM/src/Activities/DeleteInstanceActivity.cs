/*
 * Defines the Delete Instance activity. It adds an InstanceId input and requires a non-empty ID
 * during verification, which the base class runs before loading the inputs. It then passes itself
 * to the execute context, which returns nothing.
 */
using Evmeto.IntegrationPack.BMC.AtriumCMDB.Data;

namespace Evmeto.IntegrationPack.BMC.AtriumCMDB.Activities
{
    using Microsoft.SystemCenter.Orchestrator.Integration;
    using Evmeto.IntegrationPack.BMC.AtriumCMDB.Domain;

    [Activity(Names.DeleteInstance, ShowFilters = false)]
    public class DeleteInstanceActivity : AtriumActivityBase, IDeleteInstanceActivity
    {
        [ActivityOutput("InstanceId", "The ID of the instance to be deleted.")]
        public string InstanceId
        {
            get { return GetInput(Names.InstanceId).AsString(); }
        }

        protected override void Design(IDesignContext context)
        {
            context
                .WithInput(Names.InstanceId);
        }

        protected override void Verify(IVerifyContext context)
        {
            context.VerifyThat(Names.InstanceId).IsNotNullOrEmpty();
        }

        protected override void Execute(IExecuteContext context)
        {
           context.Execute(this);
        }
    }

}
