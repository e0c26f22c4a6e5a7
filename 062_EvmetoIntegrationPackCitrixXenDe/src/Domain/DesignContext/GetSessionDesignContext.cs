using Evmeto.IntegrationPack.Citrix.XenDesktop.PsGateway;
using Evmeto.IntegrationPack.Citrix.XenDesktop.Strings;
using Microsoft.SystemCenter.Orchestrator.Integration;

namespace Evmeto.IntegrationPack.Citrix.XenDesktop.Domain.DesignContext
{
    /// <summary>
    /// Design-time schema for the session listing activity. It takes the same paging inputs as the
    /// machine activity, and its outputs describe the session plus its hosting machine.
    /// </summary>
    public class GetSessionDesignContext : DesignContext
    {
        public GetSessionDesignContext(IActivityDesigner designer, string adminAddress, IPsGateway psGateway)
            : base(designer, adminAddress, psGateway)
        { }

        public override void Design()
        {
            DesignInputs();
            DesignOutputs();
        }

        /// <summary>
        /// Left empty because no input here triggers a redesign.
        /// </summary>
        public override void Redesign(IRedesignRequest request)
        { }

        private void DesignInputs()
        {
            DesignInput(Strings.Strings.PiReturnTotalRecordCount).NotRequired().WithBooleanBrowser().WithDefaultValue(false);
            DesignInput(Strings.Strings.PiMaxRecordCount).NotRequired();
            DesignInput(Strings.Strings.PiSkip).NotRequired();
            DesignInput(Strings.Strings.PiSortBy).NotRequired();
            DesignInput(Strings.Strings.PiProperty).NotRequired();
        }

        private void DesignOutputs()
        {
            // The count output is named for sessions so it does not clash with the per-row
            // outputs. Like the total record count, it has no filter.
            Designer.AddOutput(Strings.Strings.PiSessionCount).AsNumber();
            Designer.AddOutput(Strings.Strings.PiTotalRecordCount).AsNumber();

            Designer.AddOutput(Strings.Strings.PiAgentVersion).AsString().WithFilter(Relation.Equals);
            Designer.AddOutput(Strings.Strings.PiApplicationsInUse).AsString();

            Designer.AddOutput(Strings.Strings.PiAutonomouslyBrokered).AsString().WithFilter(Relation.EqualsList).WithBooleanBrowser();
            Designer.AddOutput(Strings.Strings.PiBrokeringDuration).AsNumber().WithFilter(Relation.GreaterThanNumeric);
            Designer.AddOutput(Strings.Strings.PiBrokeringTime).AsDateTime().WithFilter(Relation.GreaterThanNumeric).WithDateTimeBrowser();
            Designer.AddOutput(Strings.Strings.PiBrokeringUserName).AsString().WithFilter(Relation.Equals);
            Designer.AddOutput(Strings.Strings.PiBrokeringUserSid).AsString().WithFilter(Relation.Equals);

            // Here the catalog, group and hypervisor name outputs have no list browser, unlike the
            // machine activity, so filter values for them must be typed.
            Designer.AddOutput(Strings.Strings.PiMachineCatalogName).AsString().WithFilter(Relation.Equals);

            Designer.AddOutput(Strings.Strings.PiClientAddress).AsString().WithFilter(Relation.Equals);
            Designer.AddOutput(Strings.Strings.PiClientName).AsString().WithFilter(Relation.Equals);
            Designer.AddOutput(Strings.Strings.PiClientVersion).AsString().WithFilter(Relation.Equals);
            Designer.AddOutput(Strings.Strings.PiConnectedViaHostName).AsString().WithFilter(Relation.Equals);
            Designer.AddOutput(Strings.Strings.PiConnectedViaIp).AsString().WithFilter(Relation.Equals);
            Designer.AddOutput(Strings.Strings.PiControllerDnsName).AsString().WithFilter(Relation.Equals);
            Designer.AddOutput(Strings.Strings.PiDesktopGroupName).AsString().WithFilter(Relation.Equals);
            Designer.AddOutput(Strings.Strings.PiDesktopGroupUid).AsNumber().WithFilter(Relation.GreaterThanNumeric);
            Designer.AddOutput(Strings.Strings.PiDesktopKind).AsString().WithFilter(Relation.EqualsList).WithListBrowser(Options.DesktopKind.List);
            Designer.AddOutput(Strings.Strings.PiDesktopSid).AsString().WithFilter(Relation.Equals);
            Designer.AddOutput(Strings.Strings.PiDesktopUid).AsNumber().WithFilter(Relation.GreaterThanNumeric);
            Designer.AddOutput(Strings.Strings.PiDeviceId).AsString().WithFilter(Relation.Equals);
            Designer.AddOutput(Strings.Strings.PiDnsName).AsString().WithFilter(Relation.Equals);

            Designer.AddOutput(Strings.Strings.PiEstablishmentDuration).AsNumber().WithFilter(Relation.GreaterThanNumeric);
            Designer.AddOutput(Strings.Strings.PiEstablishmentTime).AsDateTime().WithFilter(Relation.GreaterThanNumeric).WithDateTimeBrowser();

            Designer.AddOutput(Strings.Strings.PiHardwareId).AsString().WithFilter(Relation.Equals);
            Designer.AddOutput(Strings.Strings.PiHidden).AsString().WithFilter(Relation.EqualsList).WithBooleanBrowser();
            Designer.AddOutput(Strings.Strings.PiHostedMachineName).AsString().WithFilter(Relation.Equals);
            Designer.AddOutput(Strings.Strings.PiHostingServerName).AsString().WithFilter(Relation.Equals);
            Designer.AddOutput(Strings.Strings.PiHypervisorConnectionName).AsString().WithFilter(Relation.Equals);
            Designer.AddOutput(Strings.Strings.PiImageOutOfDate).AsString().WithFilter(Relation.EqualsList).WithBooleanBrowser();
            Designer.AddOutput(Strings.Strings.PiInMaintenanceMode).AsString().WithFilter(Relation.EqualsList).WithBooleanBrowser();
            Designer.AddOutput(Strings.Strings.PiIpAddress).AsString().WithFilter(Relation.Equals);
            Designer.AddOutput(Strings.Strings.PiIsPhysical).AsString().WithFilter(Relation.EqualsList).WithBooleanBrowser();

            Designer.AddOutput(Strings.Strings.PiLaunchedViaHostName).AsString().WithFilter(Relation.Equals);
            Designer.AddOutput(Strings.Strings.PiLaunchedViaIp).AsString().WithFilter(Relation.Equals);
            Designer.AddOutput(Strings.Strings.PiMachineName).AsString().WithFilter(Relation.Equals);
            Designer.AddOutput(Strings.Strings.PiMachineSummaryState).AsString().WithFilter(Relation.EqualsList).WithListBrowser(Options.DesktopSummaryState.List);
            Designer.AddOutput(Strings.Strings.PiMachineUid).AsNumber().WithFilter(Relation.GreaterThanNumeric);

            Designer.AddOutput(Strings.Strings.PiMetadataMap).AsString();

            Designer.AddOutput(Strings.Strings.PiOsType).AsString().WithFilter(Relation.Equals);

            Designer.AddOutput(Strings.Strings.PiPersistUserChanges).AsString().WithFilter(Relation.EqualsList).WithListBrowser(Options.PersistUserChanges.List);
            Designer.AddOutput(Strings.Strings.PiPowerState).AsString().WithFilter(Relation.EqualsList).WithListBrowser(Options.PowerState.List);
            Designer.AddOutput(Strings.Strings.PiProtocol).AsString().WithFilter(Relation.Equals);
            Designer.AddOutput(Strings.Strings.PiProvisioningType).AsString().WithFilter(Relation.EqualsList).WithListBrowser(Options.ProvisioningType.List);

            Designer.AddOutput(Strings.Strings.PiSecureIcaActive).AsString().WithFilter(Relation.EqualsList).WithBooleanBrowser();

            // This output name is a literal rather than coming from Strings, so renaming it here
            // breaks any runbook that subscribes to it by name.
            Designer.AddOutput("Session ID").AsNumber().WithFilter(Relation.GreaterThanNumeric);
            Designer.AddOutput(Strings.Strings.PiSessionKey).AsString().WithFilter(Relation.Equals);
            Designer.AddOutput(Strings.Strings.PiSessionState).AsString().WithFilter(Relation.EqualsList).WithListBrowser(Options.SessionState.List);
            Designer.AddOutput(Strings.Strings.PiSessionStateChangeTime).AsDateTime().WithFilter(Relation.GreaterThanNumeric).WithDateTimeBrowser();
            Designer.AddOutput(Strings.Strings.PiSessionSupport).AsString().WithFilter(Relation.EqualsList).WithListBrowser(Options.SessionSupport.List);
            Designer.AddOutput(Strings.Strings.PiSessionType).AsString().WithFilter(Relation.EqualsList).WithListBrowser(Options.SessionType.List);

            Designer.AddOutput(Strings.Strings.PiSmartAccessTags).AsString();

            Designer.AddOutput(Strings.Strings.PiStartTime).AsDateTime().WithFilter(Relation.GreaterThanNumeric).WithDateTimeBrowser();
            Designer.AddOutput(Strings.Strings.PiUid).AsNumber().WithFilter(Relation.GreaterThanNumeric);
            Designer.AddOutput(Strings.Strings.PiUserFullName).AsString().WithFilter(Relation.Equals);
            Designer.AddOutput(Strings.Strings.PiUserName).AsString().WithFilter(Relation.Equals);
            Designer.AddOutput(Strings.Strings.PiUserSid).AsString().WithFilter(Relation.Equals);
            Designer.AddOutput(Strings.Strings.PiUserUpn).AsString().WithFilter(Relation.Equals);

            Designer.AddFilter(Strings.Strings.PiApplicationInUse).WithRelations(Relation.Equals);
            Designer.AddFilter(Strings.Strings.PiMetadata).WithRelations(Relation.Equals);
            // The application Uid and shared desktop Uid filters have no matching outputs. They
            // compare numerically and only narrow the runtime query.
            Designer.AddFilter(Strings.Strings.PiApplicationUid).WithRelations(Relation.GreaterThanNumeric);
            Designer.AddFilter(Strings.Strings.PiSharedDesktopUid).WithRelations(Relation.GreaterThanNumeric);
        }
    }
}
