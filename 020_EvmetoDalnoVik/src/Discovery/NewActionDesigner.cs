/*
 * Defines the design-time inputs of an activity that creates an action on a request and returns a
 * long. A 'With Parent Action' Yes/No discovery is resolved first and reduced to a bool. The
 * parameters are then added, with 'Parent Action ID' always present but mandatory only when the
 * answer is 'Yes'. The remaining dynamic inputs come from the provider's NewActionInputs.
 */
using System.Collections;
using System.Collections.Generic;

using Evmeto.DalnoVik.Common;
using Evmeto.DalnoVik.Extensions;
using Evmeto.IntegrationLibrary.DalnoVik.Data;
using Evmeto.IntegrationModule.Discovery;

namespace Evmeto.DalnoVik.Discovery
{
    public class NewActionDesigner :
        ActivityDesignerBase
    {
        /// <summary>
        /// Values offered by the 'With Parent Action' discovery.
        /// </summary>
        private readonly static List<string> YesNoOptions = Strings.Display.YesNoOptions.List;

        public NewActionDesigner(IDesignContext context, IDalnoVikProvider provider) : 
            base(context, provider)
        {            
        }

        public override void DesignActivity()
        {
            var withParentAction = this.DesignWithParentAction();

            this.DesignParameters(withParentAction);            
            this.Context.AddOutputType(typeof(long));
        }

        private void DesignParameters(bool withParentAction)
        {
            this.Context.AddParameter("Connection")
                .WithDataType(typeof(Hashtable))
                .IsMandatory(true);

            this.Context.AddParameter("Request Number")
                .WithDataType(typeof(string))
                .IsMandatory(true);

            this.Context.AddParameter("Action Type")
                .WithDataType(typeof(string))
                .IsMandatory(true);

            // Added in both modes; with 'No' it is listed but optional, and NewActionFinalizer
            // then leaves it unbound.
            this.Context.AddParameter("Parent Action ID")
                .WithDataType(typeof(long))
                .IsMandatory(withParentAction);
            
            this.DesignDynamicInputs(this.Provider.NewActionInputs);
        }

        private bool DesignWithParentAction()
        {
            var withParentAction = this.Context
                .GetSelectionOrDefault("With Parent Action", "Yes");

            this.Context.AddDiscovery("With Parent Action")
                .WithValues(YesNoOptions)
                .WithValue(withParentAction);

            // The comparison is exact and case-sensitive, so any value other than 'Yes' means no
            // parent action.
            return withParentAction == "Yes";
        }
    }
}
