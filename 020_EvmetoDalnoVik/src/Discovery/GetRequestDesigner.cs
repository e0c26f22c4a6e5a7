/*
 * Defines the design-time shape of an activity that fetches requests in one of three ways: by
 * request number, by request ID, or as a filtered, sorted list. DesignActivity resolves the
 * 'Search By' selection first and publishes it as a discovery, defaulting to request number.
 * DesignParameters always adds a mandatory Hashtable 'Connection', then the key or list parameters
 * for the chosen mode. Every mode adds dynamic outputs from the provider's GetRequestOutputs, and
 * filter mode also adds filters. GetRequestFinalizer relies on the same 'Search By' strings and
 * parameter labels.
 */
using System.Collections;
using System.Collections.Generic;

using Evmeto.DalnoVik.Common;
using Evmeto.DalnoVik.Exceptions;
using Evmeto.DalnoVik.Extensions;
using Evmeto.IntegrationLibrary.DalnoVik.Data;
using Evmeto.IntegrationModule.Discovery;

namespace Evmeto.DalnoVik.Discovery
{
    public class GetRequestDesigner : 
        ActivityDesignerBase
    {
        /// <summary>
        /// Static and shared by all instances; these are the values offered by the 'Search By'
        /// discovery.
        /// </summary>
        private readonly static List<string> SearchByOptions = Strings.Display.SearchByOptionsRequest.List;

        public GetRequestDesigner(IDesignContext context, IDalnoVikProvider provider) : 
            base(context, provider)
        {
        }

        public override void DesignActivity()
        {
            var searchBy = this.DesignSearchBy();
            this.DesignParameters(searchBy);
        }

        private void DesignParameters(string searchBy)
        {
            this.Context
                .AddParameter("Connection")
                .WithDataType(typeof(Hashtable))
                .IsMandatory(true);
            
            // The three cases match GetRequestFinalizer's switch, so a new option needs a case in
            // both; any other value throws.
            switch (searchBy)
            {
                case "Request Number":
                    this.DesignSearchByRequestNumber();
                    break;

                case "Request ID":
                    this.DesignSearchByRequestId();
                    break;

                case "Filter":
                    this.DesignSearchByFilter();
                    break;

                default:
                    throw ExceptionFactory.InvalidOption("Search By", searchBy);
            }
        }

        /// <summary>
        /// 'Record Limit' starts at the command's LimitDefault, 'Order By' offers the values
        /// OrderByValues derives from the request outputs, and 'Descending' starts at false.
        /// </summary>
        private void DesignSearchByFilter()
        {
            this.Context
                .AddParameter("Record Limit")
                .WithDataType(typeof(int))
                .WithDefaultValue(Commands.GetRequestCommand.LimitDefault);

            this.Context
                .AddParameter("Order By")
                .WithDataType(typeof(string))
                .WithValues(OrderByValues(this.Provider.GetRequestOutputs));

            this.Context
                .AddParameter("Descending")
                .WithDataType(typeof(bool))
                .WithDefaultValue(false);

            // Outputs and filters share the provider list used for the 'Order By' values.
            this.DesignDynamicOutputsAndFilters(this.Provider.GetRequestOutputs);
        }

        /// <summary>
        /// The ID is a long, unlike the request number, which is a string.
        /// </summary>
        private void DesignSearchByRequestId()
        {
            this.Context
                .AddParameter("Request ID")
                .WithDataType(typeof(long))
                .IsMandatory(true);

            this.DesignDynamicOutputs(this.Provider.GetRequestOutputs);
        }

        /// <summary>
        /// Both key modes add outputs without filters; the finalizer's by-key sets pass no filter
        /// expression.
        /// </summary>
        private void DesignSearchByRequestNumber()
        {
            this.Context
                .AddParameter("Request Number")
                .WithDataType(typeof(string))
                .IsMandatory(true);

            this.DesignDynamicOutputs(this.Provider.GetRequestOutputs);
        }

        private string DesignSearchBy()
        {
            // Falls back to 'Request Number' when nothing has been selected.
            var searchBy = this.Context
                .GetSelectionOrDefault("Search By", "Request Number");

            this.Context.AddDiscovery("Search By")
                .WithValues(SearchByOptions)
                .WithValue(searchBy);

            return searchBy;
        }
    }
}
