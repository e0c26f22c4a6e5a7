/*
 * Reuses the request-update design from UpdateRequestDesigner, supplying the provider's
 * ResumeRequestInputs as the dynamic inputs added after the connection and request number.
 */
using System.Collections;
using System.Collections.Generic;

using Evmeto.DalnoVik.Common;
using Evmeto.IntegrationLibrary.DalnoVik.Data;
using Evmeto.IntegrationModule.Discovery;

namespace Evmeto.DalnoVik.Discovery
{
    public class ResumeRequestDesigner : 
        UpdateRequestDesigner
    {
        public ResumeRequestDesigner(IDesignContext context, IDalnoVikProvider provider) : 
            base(context, provider)
        {
        }

        public override IList<InputInfo> Inputs
        {
            get { return this.Provider.ResumeRequestInputs; }
        }
    }
}
