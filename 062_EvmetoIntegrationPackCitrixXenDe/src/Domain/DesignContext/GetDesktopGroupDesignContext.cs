/*
 * Lays out the Get Desktop Group activity: optional paging and sorting inputs, a fixed set of
 * desktop-group outputs, and extra filters that are not outputs. Each output is typed as a number
 * or a string. Filterable outputs get a relation set that suits their kind: equality for boolean
 * and enumerated values, ordering for numbers, and text matching for free text. Enumerated outputs
 * get list browsers from the Options lists. The Name output lists live desktop group names, so
 * designing the activity queries the broker through the gateway.
 */
using Microsoft.SystemCenter.Orchestrator.Integration;

using Evmeto.IntegrationPack.Citrix.XenDesktop.PsGateway;
using Evmeto.IntegrationPack.Citrix.XenDesktop.Strings;

namespace Evmeto.IntegrationPack.Citrix.XenDesktop.Domain.DesignContext
{
    public class GetDesktopGroupDesignContext : DesignContext
    {
        /// <summary>
        /// Relation is a flags enum, so the sets are built by OR-ing members. This equality-only
        /// set serves outputs whose values come from a boolean or fixed list, where ordering or
        /// substring tests have no meaning.
        /// </summary>
        const Relation EqualityRelations = Relation.EqualTo | Relation.NotEqualTo;

        /// <summary>
        /// Adds the four ordering comparisons to equality, for numeric outputs such as timeouts and
        /// percentages.
        /// </summary>
        const Relation NumericRelations = EqualityRelations
            | Relation.LessThan | Relation.LessThanOrEqualTo
            | Relation.GreaterThan | Relation.GreaterThanOrEqualTo;

        /// <summary>
        /// Adds substring, prefix, suffix and pattern tests to equality, for free-text outputs such
        /// as names and descriptions.
        /// </summary>
        const Relation TextRelations = EqualityRelations
            | Relation.Contains | Relation.DoesNotContain
            | Relation.StartsWith | Relation.EndsWith
            | Relation.Matches | Relation.DoesNotMatch;

        public GetDesktopGroupDesignContext(IActivityDesigner designer, string adminAddress, IPsGateway psGateway)
            : base(designer, adminAddress, psGateway)
        {
        }

        public override void Design()
        {
            // Inputs and outputs are added in one pass; nothing here depends on request values.
            DesignInputs();
            DesignOutputs();
        }

        /// <summary>
        /// None of this activity's inputs is marked for redesign, so the layout from Design is not
        /// rebuilt here.
        /// </summary>
        public override void Redesign(IRedesignRequest request)
        {
        }

        private void DesignInputs()
        {
            // A boolean browser with default false, so the total count is not requested unless the
            // user turns it on.
            DesignInput("Return Total Record Count").NotRequired()
                .WithBooleanBrowser()
                .WithDefaultValue(false);

            // These inputs have no browser or default and are entered as free text.
            DesignInput("Max Record Count").NotRequired();
            DesignInput("Skip").NotRequired();
            DesignInput("Sort By").NotRequired();
            DesignInput("Property").NotRequired();
        }


        private void DesignOutputs()
        {
            // The two count outputs are numbers without filters.
            Designer.AddOutput("Desktop Group Count")
                .AsNumber();

            Designer.AddOutput("Total Record Count")
                .AsNumber();

            // Boolean values are published as strings, with an equality filter and a boolean
            // browser for picking the value to compare.
            Designer.AddOutput("Automatic Power On For Assigned")
                .AsString()
                .WithFilter(EqualityRelations)
                .WithBooleanBrowser();

            Designer.AddOutput("Automatic Power On For Assigned During Peak")
                .AsString()
                .WithFilter(EqualityRelations)
                .WithBooleanBrowser();

            // Enumerated outputs offer the fixed values from the matching Options list when a
            // filter is set up.
            Designer.AddOutput("Color Depth")
                .AsString()
                .WithFilter(EqualityRelations)
                .WithListBrowser(Options.ColorDepth.List);

            // Multi-valued outputs such as UID lists, names, maps, scopes and tags are plain
            // strings with no filter.
            Designer.AddOutput("Configuration Slot UIDs")
                .AsString();

            Designer.AddOutput("Delivery Type")
                .AsString()
                .WithFilter(EqualityRelations)
                .WithListBrowser(Options.DeliveryType.List);

            Designer.AddOutput("Description")
                .AsString()
                .WithFilter(TextRelations);

            Designer.AddOutput("Desktop Kind")
                .AsString()
                .WithFilter(EqualityRelations)
                .WithListBrowser(Options.DesktopKind.List);

            // The desktop and session counts carry no filter, unlike the numeric settings further
            // down.
            Designer.AddOutput("Desktops Available")
                .AsNumber();

            Designer.AddOutput("Desktops Disconnected")
                .AsNumber();

            Designer.AddOutput("Desktops In Use")
                .AsNumber();

            Designer.AddOutput("Desktops Never Registered")
                .AsNumber();

            Designer.AddOutput("Desktops Preparing")
                .AsNumber();

            Designer.AddOutput("Desktops Unregistered")
                .AsNumber();

            Designer.AddOutput("Enabled")
                .AsString()
                .WithFilter(EqualityRelations)
                .WithBooleanBrowser();

            Designer.AddOutput("Icon UID")
                .AsNumber();

            Designer.AddOutput("In Maintenance Mode")
                .AsString()
                .WithFilter(EqualityRelations)
                .WithBooleanBrowser();

            Designer.AddOutput("Is Remote PC")
                .AsString()
                .WithFilter(EqualityRelations)
                .WithBooleanBrowser();

            Designer.AddOutput("Machine Configuration Names")
                .AsString();

            Designer.AddOutput("Machine Configuration UIDs")
                .AsString();

            Designer.AddOutput("Metadata Map")
                .AsString();

            Designer.AddOutput("Minimum Functional Level")
                .AsString()
                .WithFilter(EqualityRelations)
                .WithListBrowser(Options.FunctionalLevel.List);

            // Reading GroupNames runs Get-BrokerDesktopGroup through the gateway the first time,
            // so this step needs the broker at design time.
            Designer.AddOutput("Name")
                .AsString()
                .WithFilter(TextRelations)
                .WithListBrowser(GroupNames);

            // Buffer percentages and timeouts support the full set of numeric comparisons.
            Designer.AddOutput("Off Peak Buffer Size Percent")
                .AsNumber()
                .WithFilter(NumericRelations);

            // All six peak and off-peak action outputs share the SessionChangeHostingAction list.
            Designer.AddOutput("Off Peak Disconnect Action")
                .AsString()
                .WithFilter(EqualityRelations)
                .WithListBrowser(Options.SessionChangeHostingAction.List);

            Designer.AddOutput("Off Peak Disconnect Timeout")
                .AsNumber()
                .WithFilter(NumericRelations);

            Designer.AddOutput("Off Peak Extended Disconnect Action")
                .AsString()
                .WithFilter(EqualityRelations)
                .WithListBrowser(Options.SessionChangeHostingAction.List);

            Designer.AddOutput("Off Peak Extended Disconnect Timeout")
                .AsNumber()
                .WithFilter(NumericRelations);

            Designer.AddOutput("Off Peak Log Off Action")
                .AsString()
                .WithFilter(EqualityRelations)
                .WithListBrowser(Options.SessionChangeHostingAction.List);

            Designer.AddOutput("Off Peak Log Off Timeout")
                .AsNumber()
                .WithFilter(NumericRelations);

            Designer.AddOutput("Peak Buffer Size Percent")
                .AsNumber()
                .WithFilter(NumericRelations);

            Designer.AddOutput("Peak Disconnect Action")
                .AsString()
                .WithFilter(EqualityRelations)
                .WithListBrowser(Options.SessionChangeHostingAction.List);

            Designer.AddOutput("Peak Disconnect Timeout")
                .AsNumber()
                .WithFilter(NumericRelations);

            Designer.AddOutput("Peak Extended Disconnect Action")
                .AsString()
                .WithFilter(EqualityRelations)
                .WithListBrowser(Options.SessionChangeHostingAction.List);

            Designer.AddOutput("Peak Extended Disconnect Timeout")
                .AsNumber()
                .WithFilter(NumericRelations);

            Designer.AddOutput("Peak Log Off Action")
                .AsString()
                .WithFilter(EqualityRelations)
                .WithListBrowser(Options.SessionChangeHostingAction.List);

            Designer.AddOutput("Peak Log Off Timeout")
                .AsNumber()
                .WithFilter(NumericRelations);

            Designer.AddOutput("Protocol Priority")
                .AsString();

            Designer.AddOutput("Published Name")
                .AsString()
                .WithFilter(TextRelations);

            Designer.AddOutput("Scopes")
                .AsString();

            Designer.AddOutput("Secure ICA Required")
                .AsString()
                .WithFilter(EqualityRelations)
                .WithBooleanBrowser();

            Designer.AddOutput("Sessions")
                .AsNumber();

            Designer.AddOutput("Session Support")
                .AsString()
                .WithFilter(EqualityRelations)
                .WithListBrowser(Options.SessionSupport.List);

            Designer.AddOutput("Shutdown Desktops After Use")
                .AsString()
                .WithFilter(EqualityRelations)
                .WithBooleanBrowser();

            Designer.AddOutput("Tags")
                .AsString();

            Designer.AddOutput("Time Zone")
                .AsString()
                .WithFilter(TextRelations);

            Designer.AddOutput("Total Applications")
                .AsNumber()
                .WithFilter(NumericRelations);

            Designer.AddOutput("Total Desktops")
                .AsNumber();

            Designer.AddOutput("Turn On Added Machine")
                .AsString()
                .WithFilter(EqualityRelations)
                .WithBooleanBrowser();

            // UID is filterable by number, while UUID below is filterable as text.
            Designer.AddOutput("UID")
                .AsNumber()
                .WithFilter(NumericRelations);

            Designer.AddOutput("UUID")
                .AsString()
                .WithFilter(TextRelations);

            // Filters added through AddFilter have no matching output, so they narrow results
            // without publishing a value. These four compare as text.
            Designer.AddFilter("Metadata")
                .WithRelations(TextRelations);

            Designer.AddFilter("Scope ID")
                .WithRelations(TextRelations);

            Designer.AddFilter("Scope Name")
                .WithRelations(TextRelations);

            Designer.AddFilter("Tag")
                .WithRelations(TextRelations);

            // These UID filters use numeric relations.
            Designer.AddFilter("Application UID")
                .WithRelations(NumericRelations);

            Designer.AddFilter("Tag UID")
                .WithRelations(NumericRelations);

            Designer.AddFilter("Power Time Scheme UID")
                .WithRelations(NumericRelations);

            Designer.AddFilter("Machine Configuration UID")
                .WithRelations(NumericRelations);
        }
    }
}
