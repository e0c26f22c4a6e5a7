/*
 * Defines the Create Instance activity. Once a namespace and class are chosen, it adds the inputs
 * for a new instance of that class, then passes itself to the execute context and publishes the
 * returned ID as InstanceId.
 */
namespace Evmeto.IntegrationPack.BMC.AtriumCMDB.Activities
{
    using Microsoft.SystemCenter.Orchestrator.Integration;
    using Evmeto.IntegrationPack.BMC.AtriumCMDB.Data;
    using Evmeto.IntegrationPack.BMC.AtriumCMDB.Domain;

    [Activity(Names.CreateInstance, ShowFilters = false)]
    public class CreateInstanceActivity : AtriumActivityBase, ICreateInstanceActivity
    {
        [ActivityOutput("InstanceId", "The ID of the instance that was created.")]
        public string InstanceId
        {
            get; set;
        }

        protected override void Design(IDesignContext context)
        {
            context
                .WithNamespace(Namespace)
                .WithClass(ClassName)
                .WithInputsForNewInstance();
        }

        protected override void Execute(IExecuteContext context)
        {
            InstanceId = context.Execute(this);
        }
    }
}
