/*
 * Provides the common design for activities that change a request identified by its number.
 * Derived classes supply only Inputs. DesignActivity adds a mandatory Hashtable connection, a
 * mandatory string 'Request Number' and a string output type, then the dynamic inputs from that
 * list.
 */
using System.Collections;
using System.Collections.Generic;

using Evmeto.DalnoVik.Common;
using Evmeto.IntegrationLibrary.DalnoVik.Data;
using Evmeto.IntegrationModule.Discovery;

namespace Evmeto.DalnoVik.Discovery
{
    public abstract class UpdateRequestDesigner :
        ActivityDesignerBase
    {
        /// <summary>
        /// Each override returns a provider list, which is read only when DesignActivity runs.
        /// </summary>
        public abstract IList<InputInfo> Inputs { get; }

        protected UpdateRequestDesigner(IDesignContext context, IDalnoVikProvider provider) : 
            base(context, provider)
        {
        }

        public override void DesignActivity()
        {
            this.Context.AddParameter("Connection")
                .WithDataType(typeof(Hashtable))
                .IsMandatory(true);

            this.Context.AddParameter("Request Number")
                .WithDataType(typeof(string))
                .IsMandatory(true);

            this.Context.AddOutputType(typeof(string));

            this.DesignDynamicInputs(this.Inputs);
        }
    }
}
