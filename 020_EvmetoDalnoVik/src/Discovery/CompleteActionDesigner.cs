/*
 * Builds the complete-action form in two steps. A Yes/No "Complete All Actions" discovery is drawn
 * first, and its answer decides whether an "Action ID" input appears next to the connection and
 * request number. The provider's CompleteActionInputs and a single string output follow in either
 * case.
 */
using System.Collections;
using System.Collections.Generic;

using Evmeto.DalnoVik.Common;
using static Evmeto.DalnoVik.Common.Strings.Display;

using Evmeto.DalnoVik.Extensions;
using Evmeto.IntegrationModule.Discovery;

namespace Evmeto.DalnoVik.Discovery
{
    public class CompleteActionDesigner : ActivityDesignerBase
    {
        public CompleteActionDesigner(IDesignContext context, IDalnoVikProvider provider) : base(context, provider)
        {
        }
        
        public override void DesignActivity()
        {
            bool completeAllActions = DesignCompleteAllActions();

            DesignParameters(completeAllActions);

            Context.AddOutputType(typeof(string));
        }

        private void DesignParameters(bool completeAllActions)
        {
            Context.AddParameter("Connection").WithDataType(typeof(Hashtable)).IsMandatory(true);
            Context.AddParameter("Request Number").WithDataType(typeof(string)).IsMandatory(true);
            // With "Yes" the whole request is targeted, so no single action ID is asked for;
            // CompleteActionFinalizer then picks the Default set, which has no ActionId.
            if(!completeAllActions)
            {
                Context.AddParameter("Action ID").WithDataType(typeof(long)).IsMandatory(true);
            }
            
            DesignDynamicInputs(Provider.CompleteActionInputs);
        }

        private bool DesignCompleteAllActions()
        {
            string selectedItem = Context.GetSelectionOrDefault("Complete All Actions", "No");

            Context
                .AddDiscovery("Complete All Actions")
                .WithValues(YesNoOptions)
                .WithValue(selectedItem);

            // The compare is exact and case-sensitive: only "Yes" counts, and any other selection,
            // including the default "No", keeps the Action ID input.
            return selectedItem == "Yes";
        }

        /// <summary>
        /// The name is fully qualified because inside this class the bare name YesNoOptions would
        /// refer to this field itself.
        /// </summary>
        static readonly List<string> YesNoOptions = Evmeto.DalnoVik.Common.Strings.Display.YesNoOptions.List;
    }
}
