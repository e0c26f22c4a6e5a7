/*
 * Converts the location activity's design-time parameters into a call on one parameter set of the
 * underlying command. 'Search By' selects the by-ID set or filter mode. Filter mode then picks
 * 'ByFilter' or 'Default' depending on whether any filter is set. Command parameter names such as
 * LocationId differ from the display labels they are bound to, and those labels must match
 * GetLocationDesigner exactly.
 */
using System.Linq;

using Evmeto.DalnoVik.Common;
using Evmeto.DalnoVik.Exceptions;
using Evmeto.IntegrationModule.Common;
using Evmeto.IntegrationModule.Discovery;

namespace Evmeto.DalnoVik.Discovery
{
    public class GetLocationFinalizer : 
        ActivityFinalizerBase
    {
        public GetLocationFinalizer(IFinalizeContext context, IDalnoVikProvider provider) : 
            base(context, provider)
        {
        }

        public override void FinalizeActivity()
        {
            // The value must match one of GetLocationDesigner's cases; anything else throws.
            var searchBy = this.GetPropertyValue("Search By");

            switch (searchBy)
            {
                case "Location ID":
                    this.FinalizeSearchByLocationId();
                    break;

                case "Filter":
                    this.FinalizeSearchByFilter();
                    break;

                default:
                    throw ExceptionFactory.InvalidOption("Search By", searchBy);
            }
        }

        /// <summary>
        /// Binds LocationId to 'Location ID'; only the connection and the ID are passed in this
        /// set.
        /// </summary>
        private void FinalizeSearchByLocationId()
        {
            this.Context
                .UseParameterSet("ByLocationId")
                    .SetParameter("Connection")
                        .ToParameter("Connection")
                    .SetParameter("LocationId")
                        .ToParameter("Location ID");
        }

        private void FinalizeSearchByFilter()
        {
            // If even one filter is set, 'ByFilter' is used and the filters become one expression
            // built by PowerShellFormatProvider. Otherwise 'Default' is used without a Filters
            // binding, while the limit, order and direction are still passed.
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
