/*
 * Defines the Orchestrator design surface for an activity that lists XenDesktop sessions. It
 * follows the same layout as the machine listing: five optional inputs, two summary counts, one
 * output per session property, and then filter-only criteria. Redesign is empty, so the form never
 * changes with the values entered. Unlike the machine listing, no browser here draws on name lists
 * from the base context.
 */
using Evmeto.IntegrationPack.Citrix.XenDesktop.PsGateway;
using Evmeto.IntegrationPack.Citrix.XenDesktop.Strings;
using Microsoft.SystemCenter.Orchestrator.Integration;

namespace Evmeto.IntegrationPack.Citrix.XenDesktop.Domain.DesignContext
{
    public class GetSessionDesignContext : DesignContext
    {
        public GetSessionDesignContext(IActivityDesigner designer, string adminAddress, IPsGateway psGateway)
            : base(designer, adminAddress, psGateway)
        { }

        /// <summary>
        /// Inputs are designed first and outputs second.
        /// </summary>
        public override void Design()
        {
            DesignInputs();
            DesignOutputs();
        }

        /// <summary>
        /// Left empty because no input here is flagged for redesign.
        /// </summary>
        public override void Redesign(IRedesignRequest request)
        { }

        /// <summary>
        /// These are the same optional inputs as the machine listing; only ReturnTotalRecordCount
        /// has a default, which is false.
        /// </summary>
        private void DesignInputs()
        {
            DesignInput(DisplayNames.ReturnTotalRecordCount).NotRequired().WithBooleanBrowser().WithDefaultValue(false);
            DesignInput(DisplayNames.MaxRecordCount).NotRequired();
            DesignInput(DisplayNames.Skip).NotRequired();
            DesignInput(DisplayNames.SortBy).NotRequired();
            DesignInput(DisplayNames.Property).NotRequired();
        }

        private void DesignOutputs()
        {
            // The two counts are numbers without filters.
            Designer.AddOutput(DisplayNames.SessionCount).AsNumber();
            Designer.AddOutput(DisplayNames.TotalRecordCount).AsNumber();

            Designer.AddOutput(DisplayNames.AgentVersion).AsString().WithFilter(Relation.Equals);
            Designer.AddOutput(DisplayNames.ApplicationsInUse).AsString();

            Designer.AddOutput(DisplayNames.AutonomouslyBrokered).AsString().WithFilter(Relation.EqualsList).WithBooleanBrowser();
            // Durations are numbers filtered with GreaterThanNumeric, while the matching times are
            // DateTime outputs with a date-time browser.
            Designer.AddOutput(DisplayNames.BrokeringDuration).AsNumber().WithFilter(Relation.GreaterThanNumeric);
            Designer.AddOutput(DisplayNames.BrokeringTime).AsDateTime().WithFilter(Relation.GreaterThanNumeric).WithDateTimeBrowser();
            Designer.AddOutput(DisplayNames.BrokeringUserName).AsString().WithFilter(Relation.Equals);
            Designer.AddOutput(DisplayNames.BrokeringUserSid).AsString().WithFilter(Relation.Equals);

            // The catalog name is filtered with plain Equals and has no list browser here.
            Designer.AddOutput(DisplayNames.MachineCatalogName).AsString().WithFilter(Relation.Equals);

            Designer.AddOutput(DisplayNames.ClientAddress).AsString().WithFilter(Relation.Equals);
            Designer.AddOutput(DisplayNames.ClientName).AsString().WithFilter(Relation.Equals);
            Designer.AddOutput(DisplayNames.ClientVersion).AsString().WithFilter(Relation.Equals);
            Designer.AddOutput(DisplayNames.ConnectedViaHostName).AsString().WithFilter(Relation.Equals);
            Designer.AddOutput(DisplayNames.ConnectedViaIp).AsString().WithFilter(Relation.Equals);
            Designer.AddOutput(DisplayNames.ControllerDnsName).AsString().WithFilter(Relation.Equals);
            Designer.AddOutput(DisplayNames.DesktopGroupName).AsString().WithFilter(Relation.Equals);
            // Here the group and desktop identifiers are numbers compared with GreaterThanNumeric.
            Designer.AddOutput(DisplayNames.DesktopGroupUid).AsNumber().WithFilter(Relation.GreaterThanNumeric);
            Designer.AddOutput(DisplayNames.DesktopKind).AsString().WithFilter(Relation.EqualsList).WithListBrowser(Options.DesktopKind.List);
            Designer.AddOutput(DisplayNames.DesktopSid).AsString().WithFilter(Relation.Equals);
            Designer.AddOutput(DisplayNames.DesktopUid).AsNumber().WithFilter(Relation.GreaterThanNumeric);
            Designer.AddOutput(DisplayNames.DeviceId).AsString().WithFilter(Relation.Equals);
            Designer.AddOutput(DisplayNames.DnsName).AsString().WithFilter(Relation.Equals);

            Designer.AddOutput(DisplayNames.EstablishmentDuration).AsNumber().WithFilter(Relation.GreaterThanNumeric);
            Designer.AddOutput(DisplayNames.EstablishmentTime).AsDateTime().WithFilter(Relation.GreaterThanNumeric).WithDateTimeBrowser();

            Designer.AddOutput(DisplayNames.HardwareId).AsString().WithFilter(Relation.Equals);
            Designer.AddOutput(DisplayNames.Hidden).AsString().WithFilter(Relation.EqualsList).WithBooleanBrowser();
            Designer.AddOutput(DisplayNames.HostedMachineName).AsString().WithFilter(Relation.Equals);
            Designer.AddOutput(DisplayNames.HostingServerName).AsString().WithFilter(Relation.Equals);
            Designer.AddOutput(DisplayNames.HypervisorConnectionName).AsString().WithFilter(Relation.Equals);
            Designer.AddOutput(DisplayNames.ImageOutOfDate).AsString().WithFilter(Relation.EqualsList).WithBooleanBrowser();
            Designer.AddOutput(DisplayNames.InMaintenanceMode).AsString().WithFilter(Relation.EqualsList).WithBooleanBrowser();
            Designer.AddOutput(DisplayNames.IpAddress).AsString().WithFilter(Relation.Equals);
            Designer.AddOutput(DisplayNames.IsPhysical).AsString().WithFilter(Relation.EqualsList).WithBooleanBrowser();

            Designer.AddOutput(DisplayNames.LaunchedViaHostName).AsString().WithFilter(Relation.Equals);
            Designer.AddOutput(DisplayNames.LaunchedViaIp).AsString().WithFilter(Relation.Equals);
            Designer.AddOutput(DisplayNames.MachineName).AsString().WithFilter(Relation.Equals);
            // The machine summary state reuses the DesktopSummaryState options list for its
            // choices.
            Designer.AddOutput(DisplayNames.MachineSummaryState).AsString().WithFilter(Relation.EqualsList).WithListBrowser(Options.DesktopSummaryState.List);
            Designer.AddOutput(DisplayNames.MachineUid).AsNumber().WithFilter(Relation.GreaterThanNumeric);

            // The metadata map has no filter; the Metadata filter at the end handles it.
            Designer.AddOutput(DisplayNames.MetadataMap).AsString();

            Designer.AddOutput(DisplayNames.OsType).AsString().WithFilter(Relation.Equals);

            Designer.AddOutput(DisplayNames.PersistUserChanges).AsString().WithFilter(Relation.EqualsList).WithListBrowser(Options.PersistUserChanges.List);
            Designer.AddOutput(DisplayNames.PowerState).AsString().WithFilter(Relation.EqualsList).WithListBrowser(Options.PowerState.List);
            Designer.AddOutput(DisplayNames.Protocol).AsString().WithFilter(Relation.Equals);
            Designer.AddOutput(DisplayNames.ProvisioningType).AsString().WithFilter(Relation.EqualsList).WithListBrowser(Options.ProvisioningType.List);

            Designer.AddOutput(DisplayNames.SecureIcaActive).AsString().WithFilter(Relation.EqualsList).WithBooleanBrowser();

            // This output is named with a string literal instead of a DisplayNames constant, so a
            // change in DisplayNames does not rename it.
            Designer.AddOutput("Session ID").AsNumber().WithFilter(Relation.GreaterThanNumeric);
            Designer.AddOutput(DisplayNames.SessionKey).AsString().WithFilter(Relation.Equals);
            Designer.AddOutput(DisplayNames.SessionState).AsString().WithFilter(Relation.EqualsList).WithListBrowser(Options.SessionState.List);
            Designer.AddOutput(DisplayNames.SessionStateChangeTime).AsDateTime().WithFilter(Relation.GreaterThanNumeric).WithDateTimeBrowser();
            Designer.AddOutput(DisplayNames.SessionSupport).AsString().WithFilter(Relation.EqualsList).WithListBrowser(Options.SessionSupport.List);
            Designer.AddOutput(DisplayNames.SessionType).AsString().WithFilter(Relation.EqualsList).WithListBrowser(Options.SessionType.List);

            // Smart access tags are a collection and get no filter.
            Designer.AddOutput(DisplayNames.SmartAccessTags).AsString();

            Designer.AddOutput(DisplayNames.StartTime).AsDateTime().WithFilter(Relation.GreaterThanNumeric).WithDateTimeBrowser();
            Designer.AddOutput(DisplayNames.Uid).AsNumber().WithFilter(Relation.GreaterThanNumeric);
            Designer.AddOutput(DisplayNames.UserFullName).AsString().WithFilter(Relation.Equals);
            Designer.AddOutput(DisplayNames.UserName).AsString().WithFilter(Relation.Equals);
            Designer.AddOutput(DisplayNames.UserSid).AsString().WithFilter(Relation.Equals);
            Designer.AddOutput(DisplayNames.UserUpn).AsString().WithFilter(Relation.Equals);

            // These filters publish no data. ApplicationInUse and Metadata match with Equals, and
            // the two identifier filters, which have no outputs, use GreaterThanNumeric.
            Designer.AddFilter(DisplayNames.ApplicationInUse).WithRelations(Relation.Equals);
            Designer.AddFilter(DisplayNames.Metadata).WithRelations(Relation.Equals);
            Designer.AddFilter(DisplayNames.ApplicationUid).WithRelations(Relation.GreaterThanNumeric);
            Designer.AddFilter(DisplayNames.SharedDesktopUid).WithRelations(Relation.GreaterThanNumeric);
        }
    }
}
