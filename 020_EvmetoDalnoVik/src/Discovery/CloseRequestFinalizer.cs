/*
 * Adds no members of its own, so the close-request parameter mapping is exactly the one
 * UpdateRequestFinalizer performs.
 */
using Evmeto.DalnoVik.Common;
using Evmeto.IntegrationModule.Discovery;

namespace Evmeto.DalnoVik.Discovery
{
    public class CloseRequestFinalizer : UpdateRequestFinalizer
    {
        public CloseRequestFinalizer(IFinalizeContext context, IDalnoVikProvider provider) : base(context, provider)
        {
        }
    }
}
