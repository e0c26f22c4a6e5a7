/*
 * Finalizes the asset lookup activity with the set chosen under "Search By". It falls back to
 * "Default" exactly as GetAssetDesigner does, so design and finalize resolve to the same set.
 */
using Evmeto.HaloItsm.Core;
using Evmeto.HaloItsm.Commands;
using Evmeto.IntegrationModule.Discovery;

namespace Evmeto.HaloItsm.Discovery
{
    internal sealed class GetAssetFinalizer : ActivityFinalizerBase<GetAssetCommand>
    {
        public GetAssetFinalizer(IFinalizeContext context, IHaloConnection connection) : base(context, connection)
        {
        }

        public override void FinalizeActivity()
        {
            if (!TryGetDiscoveryParameter("Search By", out var parameterSetName))
            {
                parameterSetName = "Default";
            }

            FinalizeParameterSet(parameterSetName);
        }
    }
}
