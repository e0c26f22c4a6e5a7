/*
 * Defines the Update Instance activity. It adds an InstanceId input followed by the update inputs
 * for the chosen class, requires a non-empty ID during verification, and passes itself to the
 * execute context, which returns nothing.
 */
using Evmeto.IntegrationPack.BMC.AtriumCMDB.Data;

namespace Evmeto.IntegrationPack.BMC.AtriumCMDB.Activities
{
    using Microsoft.SystemCenter.Orchestrator.Integration;
    using Domain;

    [Activity(Names.UpdateInstance, ShowFilters = false)]
    public class UpdateInstanceActivity : AtriumActivityBase, IUpdateInstanceActivity
    {
        [ActivityOutput("InstanceId", "The ID of the instance to be updated.")]
        public string InstanceId
        {
            get { return GetInput(Names.InstanceId).AsString(); }
        }

        protected override void Design(IDesignContext context)
        {
            context
                .WithInput(Names.InstanceId);
            context
                .WithNamespace(Namespace)
                .WithClass(ClassName)
                .WithInputsForUpdateInstance();
        }

        protected override void Verify(IVerifyContext context)
        {
            // This adds to the base checks, which cover only namespace, class and dataset.
            context.VerifyThat(Names.InstanceId).IsNotNullOrEmpty();
        }

        protected override void Execute(IExecuteContext context)
        {
            context.Execute(this);
        }
    }
}
