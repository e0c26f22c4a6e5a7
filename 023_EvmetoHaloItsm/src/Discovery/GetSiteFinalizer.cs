/*
 * Finalizes the site lookup activity with the parameter set chosen under "Search By", defaulting
 * to Default when nothing was chosen, so it matches what GetSiteDesigner designed.
 */
using Evmeto.HaloItsm.Core;
using Evmeto.HaloItsm.Commands;
using Evmeto.IntegrationModule.Discovery;


namespace Evmeto.HaloItsm.Discovery
{
    internal sealed class GetSiteFinalizer : ActivityFinalizerBase<GetSiteCommand>
    {
        public GetSiteFinalizer(IFinalizeContext context, IHaloConnection connection) : base(context, connection)
        {
        }

        public override void FinalizeActivity()
        {
            if (!TryGetDiscoveryParameter("Search By", out string parameterSetName))
            {
                parameterSetName = "Default";
            }

            FinalizeParameterSet(parameterSetName);
        }
    }
}
