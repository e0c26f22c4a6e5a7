/*
 * Defines the Orchestrator design surface for an activity that lists XenDesktop machines: the
 * inputs a runbook author can fill in, the published data each result carries, and the filters
 * that can be applied to that data. Design builds the optional inputs first and then the outputs.
 * Redesign does nothing, so the form has the same shape whatever values are entered. Input helpers
 * and the catalog, group and hypervisor name lists come from the DesignContext base, which also
 * holds the designer, admin address and gateway passed to the constructor.
 */
using Evmeto.IntegrationPack.Citrix.XenDesktop.PsGateway;
using Evmeto.IntegrationPack.Citrix.XenDesktop.Strings;
using Microsoft.SystemCenter.Orchestrator.Integration;

namespace Evmeto.IntegrationPack.Citrix.XenDesktop.Domain.DesignContext
{
    /// <summary>
    /// Fixed-shape design context, so none of its inputs is flagged for redesign.
    /// </summary>
    public class GetMachineDesignContext : DesignContext
    {
        public GetMachineDesignContext(IActivityDesigner designer, string adminAddress, IPsGateway psGateway)
            : base(designer, adminAddress, psGateway)
        { }

        /// <summary>
        /// Inputs are added before outputs, so the inputs come first on the designer.
        /// </summary>
        public override void Design()
        {
            DesignInputs();
            DesignOutputs();
        }

        /// <summary>
        /// Left empty because no input here changes which inputs or outputs exist.
        /// </summary>
        public override void Redesign(IRedesignRequest request)
        { }

        /// <summary>
        /// Every input is optional, so a runbook can leave all of them blank.
        /// </summary>
        private void DesignInputs()
        {
            // Only this input has a default: with no value set, it falls back to false through a
            // true/false browser.
            DesignInput(DisplayNames.ReturnTotalRecordCount).NotRequired().WithBooleanBrowser().WithDefaultValue(false);
            // MaxRecordCount, Skip, SortBy and Property get no browser or default, so they stay
            // blank unless the author types a value.
            DesignInput(DisplayNames.MaxRecordCount).NotRequired();
            DesignInput(DisplayNames.Skip).NotRequired();
            DesignInput(DisplayNames.SortBy).NotRequired();
            DesignInput(DisplayNames.Property).NotRequired();
        }

        /// <summary>
        /// Two summary counts come first, then one output per machine property; the AddFilter calls
        /// at the end add filter-only criteria.
        /// </summary>
        private void DesignOutputs()
        {
            // The two counts get no WithFilter, so they are published values only and cannot be
            // filtered on.
            Designer.AddOutput(DisplayNames.MachineCount).AsNumber();
            Designer.AddOutput(DisplayNames.TotalRecordCount).AsNumber();

            // Plain Equals with no browser is used for free-text properties such as versions,
            // names and addresses.
            Designer.AddOutput(DisplayNames.AgentVersion).AsString().WithFilter(Relation.Equals);
            // Enumerated properties pair EqualsList with a list browser fed from a fixed Options
            // list, so the author picks from the listed values instead of typing them.
            Designer.AddOutput(DisplayNames.AllocationType).AsString().WithFilter(Relation.EqualsList).WithListBrowser(Options.AllocationType.List);

            // Collection-valued outputs such as this one get no WithFilter; a filter with the
            // singular name is added at the end instead, for example ApplicationInUse.
            Designer.AddOutput(DisplayNames.ApplicationsInUse).AsString();

            Designer.AddOutput(DisplayNames.AssignedClientName).AsString().WithFilter(Relation.Equals);
            Designer.AddOutput(DisplayNames.AssignedIpAddress).AsString().WithFilter(Relation.Equals);

            // The four associated-user collections have no filter here; each is matched by a
            // singular AssociatedUser filter at the end.
            Designer.AddOutput(DisplayNames.AssociatedUserFullNames).AsString();
            Designer.AddOutput(DisplayNames.AssociatedUserNames).AsString();
            Designer.AddOutput(DisplayNames.AssociatedUserSids).AsString();
            Designer.AddOutput(DisplayNames.AssociatedUserUpns).AsString();

            Designer.AddOutput(DisplayNames.Capabilities).AsString();

            // The catalog browser is filled from CatalogNames on the base context rather than from
            // a fixed Options list.
            Designer.AddOutput(DisplayNames.MachineCatalogName).AsString().WithFilter(Relation.Equals).WithListBrowser(CatalogNames);
            // Numeric identifiers use GreaterThanNumeric rather than Equals.
            Designer.AddOutput(DisplayNames.MachineCatalogUid).AsNumber().WithFilter(Relation.GreaterThanNumeric);
            Designer.AddOutput(DisplayNames.MachineCatalogUuid).AsString().WithFilter(Relation.Equals);

            Designer.AddOutput(DisplayNames.ColorDepth).AsString().WithFilter(Relation.EqualsList).WithListBrowser(Options.ColorDepth.List);
            Designer.AddOutput(DisplayNames.ControllerDnsName).AsString().WithFilter(Relation.Equals);

            Designer.AddOutput(DisplayNames.DeliveryType).AsString().WithFilter(Relation.EqualsList).WithListBrowser(Options.DeliveryType.List);

            Designer.AddOutput(DisplayNames.Description ).AsString().WithFilter(Relation.Equals);

            Designer.AddOutput(DisplayNames.DesktopConditions).AsString();

            // Like the catalog name, the group name browser comes from the base context, here
            // GroupNames.
            Designer.AddOutput(DisplayNames.DesktopGroupName).AsString().WithFilter(Relation.Equals).WithListBrowser(GroupNames);
            Designer.AddOutput(DisplayNames.DesktopGroupUid).AsString().WithFilter(Relation.Equals);
            Designer.AddOutput(DisplayNames.DesktopGroupUuid).AsString().WithFilter(Relation.Equals);
            Designer.AddOutput(DisplayNames.DesktopKind).AsString().WithFilter(Relation.EqualsList).WithListBrowser(Options.DesktopKind.List);
            Designer.AddOutput(DisplayNames.DesktopUid).AsString().WithFilter(Relation.Equals);
            Designer.AddOutput(DisplayNames.DnsName).AsString().WithFilter(Relation.Equals);

            Designer.AddOutput(DisplayNames.FaultState).AsString().WithFilter(Relation.EqualsList).WithListBrowser(Options.FaultState.List);
            Designer.AddOutput(DisplayNames.FunctionalLevel).AsString().WithFilter(Relation.EqualsList).WithListBrowser(Options.FunctionalLevel.List);

            Designer.AddOutput(DisplayNames.HostedMachineId).AsString().WithFilter(Relation.Equals);
            Designer.AddOutput(DisplayNames.HostedMachineName).AsString().WithFilter(Relation.Equals);
            Designer.AddOutput(DisplayNames.HostingServerName).AsString().WithFilter(Relation.Equals);
            // HypervisorConnectionNames, from the base context, supplies the choices for this
            // browser.
            Designer.AddOutput(DisplayNames.HypervisorConnectionName).AsString().WithFilter(Relation.Equals).WithListBrowser(HypervisorConnectionNames);
            Designer.AddOutput(DisplayNames.HypervisorConnectionUid).AsString().WithFilter(Relation.Equals);
            Designer.AddOutput(DisplayNames.HypHypervisorConnectionUid).AsString().WithFilter(Relation.Equals);

            Designer.AddOutput(DisplayNames.IconUid).AsString().WithFilter(Relation.Equals);
            // Flags are published as strings with EqualsList and a boolean browser, so the author
            // chooses true or false from a list.
            Designer.AddOutput(DisplayNames.ImageOutOfDate).AsString().WithFilter(Relation.EqualsList).WithBooleanBrowser();
            Designer.AddOutput(DisplayNames.InMaintenanceMode).AsString().WithFilter(Relation.EqualsList).WithBooleanBrowser();
            Designer.AddOutput(DisplayNames.IpAddress).AsString().WithFilter(Relation.Equals);
            Designer.AddOutput(DisplayNames.IsAssigned).AsString().WithFilter(Relation.EqualsList).WithBooleanBrowser();
            Designer.AddOutput(DisplayNames.IsPhysical).AsString().WithFilter(Relation.EqualsList).WithBooleanBrowser();

            Designer.AddOutput(DisplayNames.LastConnectionFailure).AsString().WithFilter(Relation.EqualsList).WithListBrowser(Options.LastConnectionFailure.List);
            // This time value is published as a DateTime and filtered with GreaterThanNumeric
            // through a date-time browser.
            Designer.AddOutput(DisplayNames.LastConnectionTime).AsDateTime().WithFilter(Relation.GreaterThanNumeric).WithDateTimeBrowser();
            Designer.AddOutput(DisplayNames.LastConnectionUser).AsString().WithFilter(Relation.Equals);
            Designer.AddOutput(DisplayNames.LastDeregistrationReason).AsString().WithFilter(Relation.EqualsList).WithListBrowser(Options.DeregistrationReason.List);
            Designer.AddOutput(DisplayNames.LastDeregistrationTime).AsString().WithFilter(Relation.GreaterThanNumeric).WithDateTimeBrowser();
            Designer.AddOutput(DisplayNames.LastErrorReason).AsString().WithFilter(Relation.Equals);
            Designer.AddOutput(DisplayNames.LastErrorTime).AsString().WithFilter(Relation.GreaterThanNumeric).WithDateTimeBrowser();

            Designer.AddOutput(DisplayNames.LastHostingUpdateTime).AsString().WithFilter(Relation.GreaterThanNumeric).WithDateTimeBrowser();

            // The single LoadIndex can be filtered with Equals, while the LoadIndexes collection
            // that follows has no filter.
            Designer.AddOutput(DisplayNames.LoadIndex).AsString().WithFilter(Relation.Equals);

            Designer.AddOutput(DisplayNames.LoadIndexes).AsString();

            Designer.AddOutput(DisplayNames.MachineInternalState).AsString().WithFilter(Relation.Equals);
            
            Designer.AddOutput(DisplayNames.MachineName).AsString().WithFilter(Relation.Equals);

            // The metadata map has no filter of its own; the Metadata filter-only entry at the end
            // is the one that filters on it.
            Designer.AddOutput(DisplayNames.MetadataMap).AsString();

            Designer.AddOutput(DisplayNames.OsType).AsString().WithFilter(Relation.Equals);
            Designer.AddOutput(DisplayNames.OsVersion).AsString().WithFilter(Relation.Equals);

            Designer.AddOutput(DisplayNames.PersistUserChanges).AsString().WithFilter(Relation.EqualsList).WithListBrowser(Options.PersistUserChanges.List);
            Designer.AddOutput(DisplayNames.PowerActionPending).AsString().WithFilter(Relation.EqualsList).WithBooleanBrowser();
            Designer.AddOutput(DisplayNames.PowerState).AsString().WithFilter(Relation.EqualsList).WithListBrowser(Options.PowerState.List);
            Designer.AddOutput(DisplayNames.ProvisioningType).AsString().WithFilter(Relation.EqualsList).WithListBrowser(Options.ProvisioningType.List);
            Designer.AddOutput(DisplayNames.PublishedApplications).AsString();
            Designer.AddOutput(DisplayNames.PublishedName).AsString().WithFilter(Relation.Equals);
            Designer.AddOutput(DisplayNames.PvdStage).AsString().WithFilter(Relation.EqualsList).WithListBrowser(Options.PvdStage.List);

            Designer.AddOutput(DisplayNames.RegistrationState).AsString().WithFilter(Relation.EqualsList).WithListBrowser(Options.RegistrationState.List);

            Designer.AddOutput(DisplayNames.ScheduledReboot).AsString().WithFilter(Relation.EqualsList).WithListBrowser(Options.ScheduledReboot.List);
            Designer.AddOutput(DisplayNames.SecureIcaRequired).AsString().WithFilter(Relation.EqualsList).WithBooleanBrowser();
            Designer.AddOutput(DisplayNames.SessionAutonomouslyBrokered).AsString().WithFilter(Relation.EqualsList).WithBooleanBrowser();
            Designer.AddOutput(DisplayNames.SessionClientAddress).AsString().WithFilter(Relation.Equals);
            Designer.AddOutput(DisplayNames.SessionClientName).AsString().WithFilter(Relation.Equals);
            Designer.AddOutput(DisplayNames.SessionClientVersion).AsString().WithFilter(Relation.Equals);
            Designer.AddOutput(DisplayNames.SessionConnectedViaHostName).AsString().WithFilter(Relation.Equals);
            Designer.AddOutput(DisplayNames.SessionConnectedViaIp).AsString().WithFilter(Relation.Equals);
            // Session counts are numbers, so they use a GreaterThanNumeric threshold.
            Designer.AddOutput(DisplayNames.SessionCount).AsNumber().WithFilter(Relation.GreaterThanNumeric);
            Designer.AddOutput(DisplayNames.SessionDeviceId).AsString().WithFilter(Relation.Equals);
            Designer.AddOutput(DisplayNames.SessionHardwareId).AsString().WithFilter(Relation.Equals);
            Designer.AddOutput(DisplayNames.SessionHidden).AsString().WithFilter(Relation.EqualsList).WithBooleanBrowser();

            Designer.AddOutput(DisplayNames.SessionKey).AsString().WithFilter(Relation.Equals);

            Designer.AddOutput(DisplayNames.SessionLaunchedViaHostName).AsString().WithFilter(Relation.Equals);
            Designer.AddOutput(DisplayNames.SessionLaunchedViaIp).AsString().WithFilter(Relation.Equals);
            Designer.AddOutput(DisplayNames.SessionProtocol).AsString().WithFilter(Relation.Equals);
            Designer.AddOutput(DisplayNames.SessionSecureIcaActive).AsString().WithFilter(Relation.EqualsList).WithBooleanBrowser();
            Designer.AddOutput(DisplayNames.SessionsEstablished).AsNumber().WithFilter(Relation.GreaterThanNumeric);

            // Smart access tags are a collection with no filter; SessionSmartAccessTag is added as
            // a filter at the end.
            Designer.AddOutput(DisplayNames.SessionSmartAccessTags).AsString();

            Designer.AddOutput(DisplayNames.SessionsPending).AsNumber().WithFilter(Relation.GreaterThanNumeric);
            Designer.AddOutput(DisplayNames.SessionStartTime).AsString().AsString().WithFilter(Relation.GreaterThanNumeric).WithDateTimeBrowser();
            Designer.AddOutput(DisplayNames.SessionState).AsString().WithFilter(Relation.EqualsList).WithListBrowser(Options.SessionState.List);
            Designer.AddOutput(DisplayNames.SessionStateChangeTime).AsString().WithFilter(Relation.GreaterThanNumeric).WithDateTimeBrowser();
            Designer.AddOutput(DisplayNames.SessionSupport).AsString().WithFilter(Relation.EqualsList).WithListBrowser(Options.SessionSupport.List);
            Designer.AddOutput(DisplayNames.SessionUid).AsNumber().WithFilter(Relation.GreaterThanNumeric);
            Designer.AddOutput(DisplayNames.SessionUserName).AsString().WithFilter(Relation.Equals);
            Designer.AddOutput(DisplayNames.SessionUserSid).AsString().WithFilter(Relation.Equals);

            Designer.AddOutput(DisplayNames.Sid).AsString().WithFilter(Relation.Equals);

            // The summary state draws its choices from the DesktopSummaryState options list.
            Designer.AddOutput(DisplayNames.SummaryState).AsString().WithFilter(Relation.EqualsList).WithListBrowser(Options.DesktopSummaryState.List);
            // Tags has no filter here; it is matched by the Tag filter at the end.
            Designer.AddOutput(DisplayNames.Tags).AsString();
            Designer.AddOutput(DisplayNames.Uid).AsNumber().WithFilter(Relation.GreaterThanNumeric);
            Designer.AddOutput(DisplayNames.Uuid).AsString().WithFilter(Relation.Equals);
            Designer.AddOutput(DisplayNames.VmToolsState).AsString().WithFilter(Relation.EqualsList).WithListBrowser(Options.VmToolsState.List);
            Designer.AddOutput(DisplayNames.WillShutdownAfterUse).AsString().WithFilter(Relation.EqualsList).WithBooleanBrowser();
            Designer.AddOutput(DisplayNames.WindowsConnectionSetting).AsString().WithFilter(Relation.EqualsList).WithListBrowser(Options.WindowsConnectionSetting.List);

            // These filters publish no data; each uses Equals. Most of them are the singular forms
            // of the collection outputs above, while AssignedUserSid has no output of its own.
            Designer.AddFilter(DisplayNames.ApplicationInUse).WithRelations(Relation.Equals);
            Designer.AddFilter(DisplayNames.AssociatedUserFullName).WithRelations(Relation.Equals);
            Designer.AddFilter(DisplayNames.AssociatedUserName).WithRelations(Relation.Equals);
            Designer.AddFilter(DisplayNames.AssociatedUserSid).WithRelations(Relation.Equals);
            Designer.AddFilter(DisplayNames.AssociatedUserUpn).WithRelations(Relation.Equals);
            Designer.AddFilter(DisplayNames.DesktopCondition).WithRelations(Relation.Equals);
            Designer.AddFilter(DisplayNames.Metadata).WithRelations(Relation.Equals);
            Designer.AddFilter(DisplayNames.PublishedApplication).WithRelations(Relation.Equals);
            Designer.AddFilter(DisplayNames.SessionSmartAccessTag).WithRelations(Relation.Equals);
            Designer.AddFilter(DisplayNames.Tag).WithRelations(Relation.Equals);
            Designer.AddFilter(DisplayNames.AssignedUserSid).WithRelations(Relation.Equals);
        }
    }
}
