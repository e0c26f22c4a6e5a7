/*
 * Reuses UpdateRequestDesigner's connection and request-number design, providing the provider's
 * SuspendRequestInputs as the dynamic inputs it appends.
 */
using System.Collections;
using System.Collections.Generic;

using Evmeto.DalnoVik.Common;
using Evmeto.IntegrationLibrary.DalnoVik.Data;
using Evmeto.IntegrationModule.Discovery;

namespace Evmeto.DalnoVik.Discovery
{
    public class SuspendRequestDesigner : 
        UpdateRequestDesigner
    {
        public SuspendRequestDesigner(IDesignContext context, IDalnoVikProvider provider) : 
            base(context, provider)
        {
        }

        public override IList<InputInfo> Inputs
        {
            get { return this.Provider.SuspendRequestInputs; }
        }
    }
}
