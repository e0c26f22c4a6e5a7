/*
 * Adds nothing to UpdateRequestFinalizer, so resuming uses its 'Default' set and conditional
 * Values binding.
 */
using Evmeto.DalnoVik.Common;
using Evmeto.IntegrationModule.Discovery;

namespace Evmeto.DalnoVik.Discovery
{
    public class ResumeRequestFinalizer : 
        UpdateRequestFinalizer
    {
        public ResumeRequestFinalizer(IFinalizeContext context, IDalnoVikProvider provider) : 
            base(context, provider)
        {
        }
    }
}
