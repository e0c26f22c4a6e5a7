/*
 * Defines an activity that updates an existing action. It adds a mandatory Hashtable 'Connection',
 * a mandatory long 'Action ID', a long output type, and dynamic inputs from the provider's
 * SetActionInputs. The layout mirrors UpdateRequestDesigner but is keyed on an action ID.
 */
using System.Collections;
using System.Collections.Generic;

using Evmeto.DalnoVik.Common;
using Evmeto.IntegrationLibrary.DalnoVik.Data;
using Evmeto.IntegrationModule.Discovery;

namespace Evmeto.DalnoVik.Discovery
{
    public class SetActionDesigner : 
        ActivityDesignerBase
    {
        public SetActionDesigner(IDesignContext context, IDalnoVikProvider provider) : 
            base(context, provider)
        {
        }

        /// <summary>
        /// Not virtual, unlike UpdateRequestDesigner.Inputs; DesignActivity reads it at the end.
        /// </summary>
        public IList<InputInfo> Inputs
        {
            get { return this.Provider.SetActionInputs; }
        }

        public override void DesignActivity()
        {
            this.Context
                .AddParameter("Connection")
                .WithDataType(typeof(Hashtable))
                .IsMandatory(true);

            this.Context
                .AddParameter("Action ID")
                .WithDataType(typeof(long))
                .IsMandatory(true);

            this.Context
                .AddOutputType(typeof(long));

            this.DesignDynamicInputs(this.Inputs);
        }
    }
}
