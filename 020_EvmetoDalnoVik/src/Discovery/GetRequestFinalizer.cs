/*
 * Maps the request-fetching activity's design-time parameters onto a parameter set of the
 * underlying command. 'Search By' selects 'ByRequestNumber', 'ByRequestId' or filter mode, and any
 * other value throws. Filter mode uses 'ByFilter' only when a filter is set, because that is the
 * only set that carries Filters; otherwise it uses 'Default'. Each binding feeds a command
 * parameter, named on the left, from the designer parameter labelled on the right, so those labels
 * must match GetRequestDesigner exactly.
 */
using System.Linq;

using Evmeto.DalnoVik.Common;
using Evmeto.DalnoVik.Exceptions;
using Evmeto.IntegrationModule.Common;
using Evmeto.IntegrationModule.Discovery;

namespace Evmeto.DalnoVik.Discovery
{
    public class GetRequestFinalizer : 
        ActivityFinalizerBase
    {
        public GetRequestFinalizer(IFinalizeContext context, IDalnoVikProvider provider) : 
            base(context, provider)
        {
        }

        public override void FinalizeActivity()
        {
            // The value must be one of the three strings GetRequestDesigner switches on.
            var searchBy = this.GetPropertyValue("Search By");

            switch (searchBy)
            {
                case "Request Number":
                    this.FinalizeSearchByRequestNumber();
                    break;

                case "Request ID":
                    this.FinalizeSearchByRequestId();
                    break;

                case "Filter":
                    this.FinalizeSearchByFilter();
                    break;

                default:
                    throw ExceptionFactory.InvalidOption("Search By", searchBy);
            }
        }

        /// <summary>
        /// Binds RequestNumber to the string 'Request Number' parameter; the ID and list parameters
        /// are not passed.
        /// </summary>
        private void FinalizeSearchByRequestNumber()
        {
            this.Context
                .UseParameterSet("ByRequestNumber")
                    .SetParameter("Connection")
                        .ToParameter("Connection")
                    .SetParameter("RequestNumber")
                        .ToParameter("Request Number");
        }

        /// <summary>
        /// Binds RequestId to the long 'Request ID' parameter, the only key in this set.
        /// </summary>
        private void FinalizeSearchByRequestId()
        {
            this.Context
                .UseParameterSet("ByRequestId")
                    .SetParameter("Connection")
                        .ToParameter("Connection")
                    .SetParameter("RequestId")
                        .ToParameter("Request ID");
        }

        private void FinalizeSearchByFilter()
        {
            // If any filter is set, 'ByFilter' receives them as one expression formatted by
            // PowerShellFormatProvider, together with limit, order and direction. With no filters
            // set, 'Default' passes the same three values and leaves Filters unbound.
            if (this.Context.ListFiltersThatAreSet().Any())
            {
                this.Context
                    .UseParameterSet("ByFilter")
                        .SetParameter("Connection")
                            .ToParameter("Connection")
                        .SetParameter("Limit")
                            .ToParameter("Record Limit")
                        .SetParameter("Filters")
                            .ToFilterExpression(new PowerShellFormatProvider())
                        .SetParameter("OrderBy")
                            .ToParameter("Order By")
                        .SetParameter("Descending")
                            .ToParameter("Descending");
            }
            else
            {
                this.Context
                    .UseParameterSet("Default")
                        .SetParameter("Connection")
                            .ToParameter("Connection")
                        .SetParameter("Limit")
                            .ToParameter("Record Limit")
                        .SetParameter("OrderBy")
                            .ToParameter("Order By")
                        .SetParameter("Descending")
                            .ToParameter("Descending");
            }
        }
    }
}
