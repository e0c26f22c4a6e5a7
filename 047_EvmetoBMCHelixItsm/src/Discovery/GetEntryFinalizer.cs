/*
 * Maps the entry-retrieval activity to one of four command parameter sets according to the stored
 * "Search By" value.
 */
using Evmeto.BMC.Helix.Itsm.Core;
using Evmeto.BMC.Helix.Itsm.Discovery.Internal;
using Evmeto.IntegrationModule.Discovery;

namespace Evmeto.BMC.Helix.Itsm.Discovery
{
    public sealed class GetEntryFinalizer : BaseActivityFinalizer
    {
        public GetEntryFinalizer(IFinalizeContext finalizeContext, IHelixFormCollection formCollection)
            : base(finalizeContext, formCollection)
        {
            // Defaults to false when the discovery value is absent, and is later passed as the
            // constant OutputFieldLabels argument.
            UseFieldLabels = this.GetDiscoveryOrDefault("Display Field Labels", false);
        }

        public bool UseFieldLabels { get; }

        public override void Run()
        {
            // Throws DiscoveryException when "Search By" is absent. The ID and Query cases return
            // at once, and every other path ends in WithAll.
            switch (GetMandatoryProperty("Search By"))
            {
                case "ID":
                    WithEntryId();
                    return;

                case "Query":
                    WithQuery();
                    return;

                case "Filters":
                    // Filters mode with no filter values set falls through to the Default set, so
                    // the query runs unfiltered.
                    if (HasFilters)
                    {
                        WithFilters();
                        return;
                    }

                    break;
            }

            // Also reached for any "Search By" value other than the three handled above.
            WithAll();
        }

        private void WithEntryId()
        {
            // The EntryId set carries no pagination or sort arguments, matching the parameters
            // GetEntryDesigner declares for ID mode.
            this.UsingParameterSet("EntryId")
                .SetParameter("Connection").UsingSmartParameter("Connection")
                .SetParameter("Form").UsingConstant(Form.Name)
                .SetParameter("Fields").UsingSmartParameter("Fields")
                .SetParameter("EntryId").UsingSmartParameter(EntryIdName)
                .SetParameter("OutputFieldLabels").UsingConstant(UseFieldLabels);
        }

        private void WithQuery()
        {
            this.UsingParameterSet("Query")
                .SetParameter("Connection").UsingSmartParameter("Connection")
                .SetParameter("Form").UsingConstant(Form.Name)
                .SetParameter("Query").UsingSmartParameter("Query")
                .SetParameter("Ascending").UsingSmartParameter("Ascending")
                .SetParameter("Limit").UsingSmartParameter("Limit")
                .SetParameter("Offset").UsingSmartParameter("Offset")
                .SetParameter("OrderBy").UsingSmartParameter("OrderBy")
                .SetParameter("Fields").UsingSmartParameter("Fields")
                .SetParameter("OutputFieldLabels").UsingConstant(UseFieldLabels);
        }

        private void WithFilters()
        {
            // Filters are bound as a single filter expression built from the smart filter inputs
            // rather than as separate parameters.
            this.UsingParameterSet("Filters")
                .SetParameter("Connection").UsingSmartParameter("Connection")
                .SetParameter("Form").UsingConstant(Form.Name)
                .SetParameter("Filters").UsingSmartFilters()
                .SetParameter("Ascending").UsingSmartParameter("Ascending")
                .SetParameter("Limit").UsingSmartParameter("Limit")
                .SetParameter("Offset").UsingSmartParameter("Offset")
                .SetParameter("OrderBy").UsingSmartParameter("OrderBy")
                .SetParameter("Fields").UsingSmartParameter("Fields")
                .SetParameter("OutputFieldLabels").UsingConstant(UseFieldLabels);
        }

        private void WithAll()
        {
            // Same as the Filters set minus the filter argument, so all entries of the form are
            // returned, subject to paging.
            this.UsingParameterSet("Default")
                .SetParameter("Connection").UsingSmartParameter("Connection")
                .SetParameter("Form").UsingConstant(Form.Name)
                .SetParameter("Ascending").UsingSmartParameter("Ascending")
                .SetParameter("Limit").UsingSmartParameter("Limit")
                .SetParameter("Offset").UsingSmartParameter("Offset")
                .SetParameter("OrderBy").UsingSmartParameter("OrderBy")
                .SetParameter("Fields").UsingSmartParameter("Fields")
                .SetParameter("OutputFieldLabels").UsingConstant(UseFieldLabels);
        }
    }
}
