/*
 * Designs the close-request activity by reusing everything from UpdateRequestDesigner. Only the
 * input list changes, to the provider's CloseRequestInputs.
 */
using System.Collections.Generic;

using Evmeto.DalnoVik.Common;
using Evmeto.IntegrationLibrary.DalnoVik.Data;
using Evmeto.IntegrationModule.Discovery;

namespace Evmeto.DalnoVik.Discovery
{
    public class CloseRequestDesigner : UpdateRequestDesigner
    {
        public CloseRequestDesigner(IDesignContext context, IDalnoVikProvider provider) : base(context, provider)
        {
        }

        public override IList<InputInfo> Inputs => Provider.CloseRequestInputs;
    }
}
