using Evmeto.IntegrationPack.Citrix.XenDesktop.PsGateway;
using Evmeto.IntegrationPack.Citrix.XenDesktop.Strings;
using Microsoft.SystemCenter.Orchestrator.Integration;

namespace Evmeto.IntegrationPack.Citrix.XenDesktop.Domain.DesignContext
{
    /// <summary>
    /// Design-time schema for the machine listing activity: the paging inputs, every published
    /// machine property as an output, and filters on the multi-valued properties. It builds no
    /// runtime query, so any output added here must also be filled by the executing side under the
    /// same name.
    /// </summary>
    public class GetMachineDesignContext : DesignContext
    {
        public GetMachineDesignContext(IActivityDesigner designer, string adminAddress, IPsGateway psGateway)
            : base(designer, adminAddress, psGateway)
        { }

        /// <summary>
        /// Inputs are declared before outputs. The activity has no input that changes its shape, so
        /// a full layout is produced on every design pass.
        /// </summary>
        public override void Design()
        {
            DesignInputs();
            DesignOutputs();
        }

        /// <summary>
        /// Left empty because no input here carries WithRedesign, so the designer never asks for a
        /// layout change and the Design layout always stands.
        /// </summary>
        public override void Redesign(IRedesignRequest request)
        { }

        private void DesignInputs()
        {
            // Only this input has a boolean browser and a default. With false, the total record
            // count output can be left unset unless a runbook asks for it. The other paging inputs
            // have no default, so an empty value has to be read as "not given".
            DesignInput(Strings.Strings.PiReturnTotalRecordCount).NotRequired().WithBooleanBrowser().WithDefaultValue(false);
            // Max record count and skip are declared as free strings with no numeric type, so any
            // value typed here reaches the runtime unchecked.
            DesignInput(Strings.Strings.PiMaxRecordCount).NotRequired();
            DesignInput(Strings.Strings.PiSkip).NotRequired();
            DesignInput(Strings.Strings.PiSortBy).NotRequired();
            DesignInput(Strings.Strings.PiProperty).NotRequired();
        }

        private void DesignOutputs()
        {
            // The two count outputs have no filter because they describe the whole result set
            // rather than one machine. A filter on them would compare the same number on every
            // row.
            Designer.AddOutput(Strings.Strings.PiMachineCount).AsNumber();
            Designer.AddOutput(Strings.Strings.PiTotalRecordCount).AsNumber();

            Designer.AddOutput(Strings.Strings.PiAgentVersion).AsString().WithFilter(Relation.Equals);
            // EqualsList filters are paired with a fixed pick list from Options, so a runbook
            // author picks one of the known enum values instead of typing one. If a list leaves
            // out a value the runtime can return, that value cannot be picked from the browser.
            Designer.AddOutput(Strings.Strings.PiAllocationType).AsString().WithFilter(Relation.EqualsList).WithListBrowser(Options.AllocationType.List);

            // Outputs with no WithFilter are multi-valued, for example a list of applications.
            // Each has a matching singular AddFilter at the end of the method, which does the
            // per-item matching.
            Designer.AddOutput(Strings.Strings.PiApplicationsInUse).AsString();

            Designer.AddOutput(Strings.Strings.PiAssignedClientName).AsString().WithFilter(Relation.Equals);
            Designer.AddOutput(Strings.Strings.PiAssignedIpAddress).AsString().WithFilter(Relation.Equals);

            Designer.AddOutput(Strings.Strings.PiAssociatedUserFullNames).AsString();
            Designer.AddOutput(Strings.Strings.PiAssociatedUserNames).AsString();
            Designer.AddOutput(Strings.Strings.PiAssociatedUserSiDs).AsString();
            Designer.AddOutput(Strings.Strings.PiAssociatedUserUpNs).AsString();

            Designer.AddOutput(Strings.Strings.PiCapabilities).AsString();

            // CatalogNames, GroupNames and HypervisorConnectionNames come from the base class,
            // unlike the static Options lists. Their content is not set in this file.
            Designer.AddOutput(Strings.Strings.PiMachineCatalogName).AsString().WithFilter(Relation.Equals).WithListBrowser(CatalogNames);
            // Uid outputs are typed as numbers so GreaterThanNumeric compares them numerically. A
            // string typing would compare the digits as text.
            Designer.AddOutput(Strings.Strings.PiMachineCatalogUid).AsNumber().WithFilter(Relation.GreaterThanNumeric);
            Designer.AddOutput(Strings.Strings.PiMachineCatalogUuid).AsString().WithFilter(Relation.Equals);

            Designer.AddOutput(Strings.Strings.PiColorDepth).AsString().WithFilter(Relation.EqualsList).WithListBrowser(Options.ColorDepth.List);
            Designer.AddOutput(Strings.Strings.PiControllerDnsName).AsString().WithFilter(Relation.Equals);

            Designer.AddOutput(Strings.Strings.PiDeliveryType).AsString().WithFilter(Relation.EqualsList).WithListBrowser(Options.DeliveryType.List);

            Designer.AddOutput(Strings.Strings.PiDescription ).AsString().WithFilter(Relation.Equals);

            Designer.AddOutput(Strings.Strings.PiDesktopConditions).AsString();

            Designer.AddOutput(Strings.Strings.PiDesktopGroupName).AsString().WithFilter(Relation.Equals).WithListBrowser(GroupNames);
            // The desktop group Uid is a string with Equals here, but a number with
            // GreaterThanNumeric in the session activity. Filters on the two activities therefore
            // compare the same property in different ways.
            Designer.AddOutput(Strings.Strings.PiDesktopGroupUid).AsString().WithFilter(Relation.Equals);
            Designer.AddOutput(Strings.Strings.PiDesktopGroupUuid).AsString().WithFilter(Relation.Equals);
            Designer.AddOutput(Strings.Strings.PiDesktopKind).AsString().WithFilter(Relation.EqualsList).WithListBrowser(Options.DesktopKind.List);
            Designer.AddOutput(Strings.Strings.PiDesktopUid).AsString().WithFilter(Relation.Equals);
            Designer.AddOutput(Strings.Strings.PiDnsName).AsString().WithFilter(Relation.Equals);

            Designer.AddOutput(Strings.Strings.PiFaultState).AsString().WithFilter(Relation.EqualsList).WithListBrowser(Options.FaultState.List);
            Designer.AddOutput(Strings.Strings.PiFunctionalLevel).AsString().WithFilter(Relation.EqualsList).WithListBrowser(Options.FunctionalLevel.List);

            Designer.AddOutput(Strings.Strings.PiHostedMachineId).AsString().WithFilter(Relation.Equals);
            Designer.AddOutput(Strings.Strings.PiHostedMachineName).AsString().WithFilter(Relation.Equals);
            Designer.AddOutput(Strings.Strings.PiHostingServerName).AsString().WithFilter(Relation.Equals);
            Designer.AddOutput(Strings.Strings.PiHypervisorConnectionName).AsString().WithFilter(Relation.Equals).WithListBrowser(HypervisorConnectionNames);
            Designer.AddOutput(Strings.Strings.PiHypervisorConnectionUid).AsString().WithFilter(Relation.Equals);
            Designer.AddOutput(Strings.Strings.PiHypervisorConnectionUuid).AsString().WithFilter(Relation.Equals);

            Designer.AddOutput(Strings.Strings.PiIconUid).AsString().WithFilter(Relation.Equals);
            // Boolean-like properties are published as strings with an EqualsList filter and a
            // boolean browser, so the filter value is a chosen true or false and not free text.
            Designer.AddOutput(Strings.Strings.PiImageOutOfDate).AsString().WithFilter(Relation.EqualsList).WithBooleanBrowser();
            Designer.AddOutput(Strings.Strings.PiInMaintenanceMode).AsString().WithFilter(Relation.EqualsList).WithBooleanBrowser();
            Designer.AddOutput(Strings.Strings.PiIpAddress).AsString().WithFilter(Relation.Equals);
            Designer.AddOutput(Strings.Strings.PiIsAssigned).AsString().WithFilter(Relation.EqualsList).WithBooleanBrowser();
            Designer.AddOutput(Strings.Strings.PiIsPhysical).AsString().WithFilter(Relation.EqualsList).WithBooleanBrowser();

            Designer.AddOutput(Strings.Strings.PiLastConnectionFailure).AsString().WithFilter(Relation.EqualsList).WithListBrowser(Options.LastConnectionFailure.List);
            // Only this machine timestamp is typed AsDateTime. The other time outputs below are
            // strings with a GreaterThanNumeric filter and a date-time browser, so how they
            // compare depends on the string form the runtime writes.
            Designer.AddOutput(Strings.Strings.PiLastConnectionTime).AsDateTime().WithFilter(Relation.GreaterThanNumeric).WithDateTimeBrowser();
            Designer.AddOutput(Strings.Strings.PiLastConnectionUser).AsString().WithFilter(Relation.Equals);
            Designer.AddOutput(Strings.Strings.PiLastDeregistrationReason).AsString().WithFilter(Relation.EqualsList).WithListBrowser(Options.DeregistrationReason.List);
            Designer.AddOutput(Strings.Strings.PiLastDeregistrationTime).AsString().WithFilter(Relation.GreaterThanNumeric).WithDateTimeBrowser();
            Designer.AddOutput(Strings.Strings.PiLastErrorReason).AsString().WithFilter(Relation.Equals);
            Designer.AddOutput(Strings.Strings.PiLastErrorTime).AsString().WithFilter(Relation.GreaterThanNumeric).WithDateTimeBrowser();

            Designer.AddOutput(Strings.Strings.PiLastHostingUpdateTime).AsString().WithFilter(Relation.GreaterThanNumeric).WithDateTimeBrowser();

            Designer.AddOutput(Strings.Strings.PiLoadIndex).AsString().WithFilter(Relation.Equals);

            Designer.AddOutput(Strings.Strings.PiLoadIndexes).AsString();

            Designer.AddOutput(Strings.Strings.PiMachineInternalState).AsString().WithFilter(Relation.Equals);
            
            Designer.AddOutput(Strings.Strings.PiMachineName).AsString().WithFilter(Relation.Equals);

            Designer.AddOutput(Strings.Strings.PiMetadataMap).AsString();

            Designer.AddOutput(Strings.Strings.PiOsType).AsString().WithFilter(Relation.Equals);
            Designer.AddOutput(Strings.Strings.PiOsVersion).AsString().WithFilter(Relation.Equals);

            Designer.AddOutput(Strings.Strings.PiPersistUserChanges).AsString().WithFilter(Relation.EqualsList).WithListBrowser(Options.PersistUserChanges.List);
            Designer.AddOutput(Strings.Strings.PiPowerActionPending).AsString().WithFilter(Relation.EqualsList).WithBooleanBrowser();
            Designer.AddOutput(Strings.Strings.PiPowerState).AsString().WithFilter(Relation.EqualsList).WithListBrowser(Options.PowerState.List);
            Designer.AddOutput(Strings.Strings.PiProvisioningType).AsString().WithFilter(Relation.EqualsList).WithListBrowser(Options.ProvisioningType.List);
            Designer.AddOutput(Strings.Strings.PiPublishedApplications).AsString();
            Designer.AddOutput(Strings.Strings.PiPublishedName).AsString().WithFilter(Relation.Equals);
            Designer.AddOutput(Strings.Strings.PiPvdStage).AsString().WithFilter(Relation.EqualsList).WithListBrowser(Options.PvdStage.List);

            Designer.AddOutput(Strings.Strings.PiRegistrationState).AsString().WithFilter(Relation.EqualsList).WithListBrowser(Options.RegistrationState.List);

            Designer.AddOutput(Strings.Strings.PiScheduledReboot).AsString().WithFilter(Relation.EqualsList).WithListBrowser(Options.ScheduledReboot.List);
            Designer.AddOutput(Strings.Strings.PiSecureIcaRequired).AsString().WithFilter(Relation.EqualsList).WithBooleanBrowser();
            Designer.AddOutput(Strings.Strings.PiSessionAutonomouslyBrokered).AsString().WithFilter(Relation.EqualsList).WithBooleanBrowser();
            Designer.AddOutput(Strings.Strings.PiSessionClientAddress).AsString().WithFilter(Relation.Equals);
            Designer.AddOutput(Strings.Strings.PiSessionClientName).AsString().WithFilter(Relation.Equals);
            Designer.AddOutput(Strings.Strings.PiSessionClientVersion).AsString().WithFilter(Relation.Equals);
            Designer.AddOutput(Strings.Strings.PiSessionConnectedViaHostName).AsString().WithFilter(Relation.Equals);
            Designer.AddOutput(Strings.Strings.PiSessionConnectedViaIp).AsString().WithFilter(Relation.Equals);
            Designer.AddOutput(Strings.Strings.PiSessionCount).AsNumber().WithFilter(Relation.GreaterThanNumeric);
            Designer.AddOutput(Strings.Strings.PiSessionDeviceId).AsString().WithFilter(Relation.Equals);
            Designer.AddOutput(Strings.Strings.PiSessionHardwareId).AsString().WithFilter(Relation.Equals);
            Designer.AddOutput(Strings.Strings.PiSessionHidden).AsString().WithFilter(Relation.EqualsList).WithBooleanBrowser();

            Designer.AddOutput(Strings.Strings.PiSessionKey).AsString().WithFilter(Relation.Equals);

            Designer.AddOutput(Strings.Strings.PiSessionLaunchedViaHostName).AsString().WithFilter(Relation.Equals);
            Designer.AddOutput(Strings.Strings.PiSessionLaunchedViaIp).AsString().WithFilter(Relation.Equals);
            Designer.AddOutput(Strings.Strings.PiSessionProtocol).AsString().WithFilter(Relation.Equals);
            Designer.AddOutput(Strings.Strings.PiSessionSecureIcaActive).AsString().WithFilter(Relation.EqualsList).WithBooleanBrowser();
            Designer.AddOutput(Strings.Strings.PiSessionsEstablished).AsNumber().WithFilter(Relation.GreaterThanNumeric);

            Designer.AddOutput(Strings.Strings.PiSessionSmartAccessTags).AsString();

            Designer.AddOutput(Strings.Strings.PiSessionsPending).AsNumber().WithFilter(Relation.GreaterThanNumeric);
            // AsString appears twice here. The second call repeats the string typing and changes
            // nothing further.
            Designer.AddOutput(Strings.Strings.PiSessionStartTime).AsString().AsString().WithFilter(Relation.GreaterThanNumeric).WithDateTimeBrowser();
            Designer.AddOutput(Strings.Strings.PiSessionState).AsString().WithFilter(Relation.EqualsList).WithListBrowser(Options.SessionState.List);
            Designer.AddOutput(Strings.Strings.PiSessionStateChangeTime).AsString().WithFilter(Relation.GreaterThanNumeric).WithDateTimeBrowser();
            Designer.AddOutput(Strings.Strings.PiSessionSupport).AsString().WithFilter(Relation.EqualsList).WithListBrowser(Options.SessionSupport.List);
            Designer.AddOutput(Strings.Strings.PiSessionUid).AsNumber().WithFilter(Relation.GreaterThanNumeric);
            Designer.AddOutput(Strings.Strings.PiSessionUserName).AsString().WithFilter(Relation.Equals);
            Designer.AddOutput(Strings.Strings.PiSessionUserSid).AsString().WithFilter(Relation.Equals);

            Designer.AddOutput(Strings.Strings.PiSid).AsString().WithFilter(Relation.Equals);

            Designer.AddOutput(Strings.Strings.PiSummaryState).AsString().WithFilter(Relation.EqualsList).WithListBrowser(Options.DesktopSummaryState.List);
            Designer.AddOutput(Strings.Strings.PiTags).AsString();
            Designer.AddOutput(Strings.Strings.PiUid).AsNumber().WithFilter(Relation.GreaterThanNumeric);
            Designer.AddOutput(Strings.Strings.PiUuid).AsString().WithFilter(Relation.Equals);
            Designer.AddOutput(Strings.Strings.PiVmToolsState).AsString().WithFilter(Relation.EqualsList).WithListBrowser(Options.VmToolsState.List);
            Designer.AddOutput(Strings.Strings.PiWillShutdownAfterUse).AsString().WithFilter(Relation.EqualsList).WithBooleanBrowser();
            Designer.AddOutput(Strings.Strings.PiWindowsConnectionSetting).AsString().WithFilter(Relation.EqualsList).WithListBrowser(Options.WindowsConnectionSetting.List);

            // These filters have no output of the same name. They match single entries inside the
            // plural list outputs above, for example one associated user name within the
            // associated user names list.
            Designer.AddFilter(Strings.Strings.PiApplicationInUse).WithRelations(Relation.Equals);
            Designer.AddFilter(Strings.Strings.PiAssociatedUserFullName).WithRelations(Relation.Equals);
            Designer.AddFilter(Strings.Strings.PiAssociatedUserName).WithRelations(Relation.Equals);
            Designer.AddFilter(Strings.Strings.PiAssociatedUserSid).WithRelations(Relation.Equals);
            Designer.AddFilter(Strings.Strings.PiAssociatedUserUpn).WithRelations(Relation.Equals);
            Designer.AddFilter(Strings.Strings.PiDesktopCondition).WithRelations(Relation.Equals);
            Designer.AddFilter(Strings.Strings.PiMetadata).WithRelations(Relation.Equals);
            Designer.AddFilter(Strings.Strings.PiPublishedApplication).WithRelations(Relation.Equals);
            Designer.AddFilter(Strings.Strings.PiSessionSmartAccessTag).WithRelations(Relation.Equals);
            Designer.AddFilter(Strings.Strings.PiTag).WithRelations(Relation.Equals);
            // Assigned user SID has neither an output nor a plural list above, so its filter goes
            // only to the runtime query.
            Designer.AddFilter(Strings.Strings.PiAssignedUserSid).WithRelations(Relation.Equals);
        }
    }
}
