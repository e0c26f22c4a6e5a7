/*
 * Turns the activity's filters into compute-resource query filters but skips any filter that
 * ComputeResourcePublisher.IsListFilter flags, so those filters never reach the vSphere query.
 */
using Evmeto.IntegrationPack.Vmware.Vsphere.Activities.ActivityData;
using Evmeto.IntegrationPack.Vmware.Vsphere.Publisher;
using Microsoft.SystemCenter.Orchestrator.Integration;

namespace Evmeto.IntegrationPack.Vmware.Vsphere.Command
{
    public class ComputeResourceFilterBuilder : FilterBuilder<ComputeResourceAd>
    {
        public ComputeResourceFilterBuilder(IFilterCollection filters) : base(filters)
        {
        }

        protected override bool Exclude(IFilterCriteria filter)
        {
            return ComputeResourcePublisher.IsListFilter(filter);
        }
    }
}
