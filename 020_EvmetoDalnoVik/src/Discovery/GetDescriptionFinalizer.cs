/*
 * Turns the description activity's design-time choices into a call on one parameter set of the
 * underlying command. FinalizeActivity reads the 'Object Type' property and, for 'Action' or
 * 'Request', selects the matching set. It then binds each command parameter, named on the left of
 * a binding, to the designer parameter whose display label is on the right. Any other object type
 * throws.
 */
using System;

using Evmeto.DalnoVik.Common;
using Evmeto.DalnoVik.Exceptions;
using Evmeto.IntegrationModule.Discovery;

namespace Evmeto.DalnoVik.Discovery
{
    public class GetDescriptionFinalizer :
        ActivityFinalizerBase
    {
        public GetDescriptionFinalizer(IFinalizeContext context, IDalnoVikProvider provider) : 
            base(context, provider)
        {
        }

        public override void FinalizeActivity()
        {
            var objectType = this.GetPropertyValue("Object Type");

            switch (objectType)
            {
                case "Action":
                    this.FinalizeGetActionDescription();
                    break;
                
                case "Request":
                    this.FinalizeGetRequestDescription();
                    break;

                default:
                    throw ExceptionFactory.InvalidOption("Object Type", objectType);
            }
        }

        /// <summary>
        /// Binds ActionId to 'Action ID', the parameter GetDescriptionDesigner adds only when
        /// 'Action' is selected.
        /// </summary>
        private void FinalizeGetActionDescription()
        {
            this.Context
                .UseParameterSet("ByActionId")
                    .SetParameter("Connection")
                        .ToParameter("Connection")
                    .SetParameter("ActionId")
                        .ToParameter("Action ID");
        }

        /// <summary>
        /// Binds RequestNumber to 'Request Number', which the designer adds only for the 'Request'
        /// object type.
        /// </summary>
        private void FinalizeGetRequestDescription()
        {
            this.Context
                .UseParameterSet("ByRequestNumber")
                    .SetParameter("Connection")
                        .ToParameter("Connection")
                    .SetParameter("RequestNumber")
                        .ToParameter("Request Number");
        }        
    }
}
