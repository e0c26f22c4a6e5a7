/*
 * Defines the design-time inputs and output of an activity that returns a description string for
 * either an action or a request. DesignActivity first resolves the 'Object Type' selection and
 * publishes it as a discovery choice. It then adds a mandatory Hashtable 'Connection', the string
 * output type, and one mandatory key parameter that depends on that selection.
 * GetDescriptionFinalizer looks these parameters up by the same display labels, so a label changed
 * on only one side breaks the binding.
 */
using System;
using System.Collections;
using System.Collections.Generic;

using Evmeto.DalnoVik.Common;
using Evmeto.DalnoVik.Exceptions;
using Evmeto.DalnoVik.Extensions;
using Evmeto.IntegrationLibrary.DalnoVik.Data;
using Evmeto.IntegrationModule.Discovery;

namespace Evmeto.DalnoVik.Discovery
{
    public class GetDescriptionDesigner : 
        ActivityDesignerBase
    {
        /// <summary>
        /// Static and shared by every instance; these are the values offered by the 'Object Type'
        /// discovery.
        /// </summary>
        private readonly static List<string> ObjectTypes = Strings.Display.ObjectTypeOptions.List;

        public GetDescriptionDesigner(IDesignContext context, IDalnoVikProvider provider) : 
            base(context, provider)
        {
        }

        /// <summary>
        /// The selection must be resolved before DesignParameters runs, because which key parameter
        /// is added depends on it.
        /// </summary>
        public override void DesignActivity()
        {            
            var objectType = DesignObjectType();
            this.DesignParameters(objectType);
        }

        private void DesignParameters(string objectType)
        {
            this.Context
                .AddParameter("Connection")
                .WithDataType(typeof(Hashtable))
                .IsMandatory(true);

            this.Context.AddOutputType(typeof(string));

            // 'Action' adds a long 'Action ID' and 'Request' adds a string 'Request Number'. Any
            // other selection value throws at design time.
            switch (objectType)
            {
                case "Action":
                    this.Context
                        .AddParameter("Action ID")
                        .WithDataType(typeof(long))
                        .IsMandatory(true);
                    break;

                case "Request":
                    this.Context
                        .AddParameter("Request Number")
                        .WithDataType(typeof(string))
                        .IsMandatory(true);
                    break;

                default:
                    throw ExceptionFactory.InvalidOption("Action", objectType);
            }
        }

        private string DesignObjectType()
        {
            // Falls back to 'Action' when nothing is selected, and whichever value results is also
            // shown as the discovery's current value.
            var objectType = this.Context
                .GetSelectionOrDefault("Object Type", "Action");

            this.Context.AddDiscovery("Object Type")
                .WithValues(ObjectTypes)
                .WithValue(objectType);

            return objectType;
        }
    }
}
