/*
 * Finalizes the item lookup activity with the "Search By" set, using "Default" when
 * TryGetDiscoveryParameter reports no value.
 */
using Evmeto.HaloItsm.Core;
using Evmeto.HaloItsm.Commands;
using Evmeto.IntegrationModule.Discovery;

namespace Evmeto.HaloItsm.Discovery
{
    internal sealed class GetItemFinalizer : ActivityFinalizerBase<GetItemCommand>
    {
        public GetItemFinalizer(IFinalizeContext context, IHaloConnection connection) : base(context, connection)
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
