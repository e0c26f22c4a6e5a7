/*
 * Finalizes the client lookup activity with the "Search By" set, falling back to "Default" the
 * same way GetClientDesigner does.
 */
using Evmeto.HaloItsm.Core;
using Evmeto.HaloItsm.Commands;
using Evmeto.IntegrationModule.Discovery;

namespace Evmeto.HaloItsm.Discovery
{
    internal sealed class GetClientFinalizer : ActivityFinalizerBase<GetClientCommand>
    {
        public GetClientFinalizer(IFinalizeContext context, IHaloConnection connection) : base(context, connection)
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
