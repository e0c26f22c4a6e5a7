/*
 * Designs the get-comment form from an "Object Type" discovery whose default is "Action". "Action"
 * asks for a mandatory long action ID, and "Request" asks for a mandatory string request number.
 * The connection and a string output are added first, whatever the choice. GetCommentFinalizer
 * switches on the same two strings to pick ByActionId or ByRequestNumber.
 */
using System.Collections;
using System.Collections.Generic;

using Evmeto.DalnoVik.Exceptions;
using Evmeto.DalnoVik.Common;
using Evmeto.IntegrationModule.Discovery;

using static Evmeto.DalnoVik.Common.Strings.Display;
using Evmeto.DalnoVik.Extensions;

namespace Evmeto.DalnoVik.Discovery
{
    public class GetCommentDesigner : ActivityDesignerBase
    {
        public GetCommentDesigner(IDesignContext context, IDalnoVikProvider provider) : base(context, provider)
        {
        }
        
        public override void DesignActivity()
        {
            var objectType = DesignObjectType();

            DesignParameters(objectType);
        }

        private void DesignParameters(string objectType)
        {
            Context.AddParameter("Connection").WithDataType(typeof(Hashtable)).IsMandatory(true);
            // Added before the switch, so an invalid selection throws only after the connection
            // and the output already exist on the context.
            Context.AddOutputType(typeof(string));

            switch (objectType)
            {
                case "Action":
                    Context.AddParameter("Action ID").WithDataType(typeof(long)).IsMandatory(true);
                    break;
                case "Request":
                    Context.AddParameter("Request Number").WithDataType(typeof(string)).IsMandatory(true);
                    break;
                default:
                    throw ExceptionFactory.InvalidOption("Action", objectType);
            }
        }

        private string DesignObjectType()
        {
            // Returned without checking; an unexpected value reaches the default branch of
            // DesignParameters.
            string selectedItem = Context.GetSelectionOrDefault("Object Type", "Action");
            
            Context
                .AddDiscovery("Object Type")
                .WithValues(ObjectTypes)
                .WithValue(selectedItem);
            
            return selectedItem;
        }

        static readonly List<string> ObjectTypes = ObjectTypeOptions.List;
    }
}
