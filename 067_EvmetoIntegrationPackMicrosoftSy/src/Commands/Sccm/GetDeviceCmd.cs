/*
 * Runs the Get-CMDevice PowerShell cmdlet as an Orchestrator activity and publishes the properties
 * of each device it returns. DoDesign declares six optional string inputs and the published
 * outputs, each with its data type and allowed filter relations. InputBindings links those inputs
 * to cmdlet parameters, and OutputBindings links PowerShell object properties to published names.
 * DoExecute builds a filter from the activity's configured filters, builds the Get-CMDevice
 * request from the inputs, sends it through the context's PowerShell gateway, and wraps the result
 * in a publisher that also publishes the item count. DoDesign and the bindings use the same name
 * strings, so renaming an output in one place but not the other leaves the two unmatched.
 */
using System.Collections.Generic;
using Evmeto.Common.PowerShellFramework.Bind;
using Evmeto.Common.PowerShellFramework.Context;
using Evmeto.Common.PowerShellFramework.PsGateway;
using Evmeto.IntegrationPack.Microsoft.SystemCenter.Domain;
using Microsoft.SystemCenter.Orchestrator.Integration;

namespace Evmeto.IntegrationPack.Microsoft.SystemCenter.Commands.Sccm
{
    /// <summary>
    /// Defines the activity through its design, execute and validate overrides, with the static
    /// binding lists shared between the request and the publisher.
    /// </summary>
    public class GetDeviceCmd : ActivityCommand
    {
        /// <summary>
        /// Relation values are combined with bitwise OR into one set. This set allows equality,
        /// substring, prefix, suffix and pattern tests but no ordering comparisons, and it is given
        /// to every string-typed output that is not a yes/no flag.
        /// </summary>
        private const Relation StringFilterRelations =
            Relation.EqualTo | Relation.NotEqualTo | Relation.Contains | Relation.DoesNotContain |
            Relation.StartsWith | Relation.EndsWith | Relation.MatchesPattern | Relation.DoesNotMatchPattern;

        /// <summary>
        /// Comparison relations for numeric outputs. They allow equality and ordering tests but no
        /// text matching, so a "Contains" filter cannot be offered on a number such as "Resource
        /// ID".
        /// </summary>
        private const Relation NumberFilterRelations =
            Relation.EqualTo | Relation.NotEqualTo | Relation.LessThan | Relation.LessThanOrEqualTo |
            Relation.GreaterThan | Relation.GreaterThanOrEqualTo;

        /// <summary>
        /// Only equality and inequality make sense for yes/no values. This set is paired with
        /// WithBooleanBrowser on the flag outputs.
        /// </summary>
        private const Relation BooleanFilterRelations = Relation.EqualTo | Relation.NotEqualTo;

        /// <summary>
        /// Registers the designer-visible inputs and outputs. The names given here are the keys
        /// that InputBindings, OutputBindings and ItemCountPublishName refer to at run time.
        /// </summary>
        protected override void DoDesign(IDesignContext ctx)
        {
            // All six inputs are NotRequired, so the activity can be configured with none of them
            // set. How an empty input reaches the cmdlet is decided by BindInputs in
            // BuildPsRequest.
            ctx.DesignInput("ID").AsString().NotRequired();
            ctx.DesignInput("Name").AsString().NotRequired();
            ctx.DesignInput("Collection ID").AsString().NotRequired();
            ctx.DesignInput("Collection Name").AsString().NotRequired();
            ctx.DesignInput("Threat ID").AsString().NotRequired();
            ctx.DesignInput("Threat Name").AsString().NotRequired();

            // This output has no filter and no entry in OutputBindings. DoExecute fills it by
            // setting the publisher's ItemCountPublishName to this exact name.
            ctx.DesignOutput("Device Count").AsNumber();

            // Date outputs use WithDateTimeFilter rather than one of the Relation sets. Each is
            // bound with DateTimeProperty in OutputBindings.
            ctx.DesignOutput("AD Last Logon Time").AsDateTime().WithDateTimeFilter();
            ctx.DesignOutput("AD Site Name").AsString().WithFilter(StringFilterRelations);
            ctx.DesignOutput("AMT Full Version").AsString().WithFilter(StringFilterRelations);
            // Numeric outputs are declared AsNumber whether OutputBindings reads them with
            // IntegerProperty or UnsignedIntegerProperty. For example, "AMT Status" is unsigned
            // and "Client Active Status" is signed.
            ctx.DesignOutput("AMT Status").AsNumber().WithFilter(NumberFilterRelations);
            ctx.DesignOutput("Client Active Status").AsNumber().WithFilter(NumberFilterRelations);
            ctx.DesignOutput("Client Certificate Type").AsNumber().WithFilter(NumberFilterRelations);
            ctx.DesignOutput("Client Check Pass").AsNumber().WithFilter(NumberFilterRelations);
            ctx.DesignOutput("Client Edition").AsNumber().WithFilter(NumberFilterRelations);
            ctx.DesignOutput("Client Remediation Success").AsNumber().WithFilter(NumberFilterRelations);
            ctx.DesignOutput("Client Type").AsNumber().WithFilter(NumberFilterRelations);
            ctx.DesignOutput("Client Version").AsString().WithFilter(StringFilterRelations);
            ctx.DesignOutput("Device Access State").AsString().WithFilter(StringFilterRelations);
            ctx.DesignOutput("Device OS").AsString().WithFilter(StringFilterRelations);
            ctx.DesignOutput("Device Type").AsString().WithFilter(StringFilterRelations);
            ctx.DesignOutput("Domain").AsString().WithFilter(StringFilterRelations);
            ctx.DesignOutput("EAS Device ID").AsString().WithFilter(StringFilterRelations);
            // Flag outputs are declared AsString with the boolean relations and a boolean browser,
            // while OutputBindings reads the same property with BoolProperty. The declared type
            // and the bound reader therefore differ by design for every flag.
            ctx.DesignOutput("EP Antispyware Enabled").AsString().WithFilter(BooleanFilterRelations).WithBooleanBrowser();
            ctx.DesignOutput("EP Antispyware Signature Last Update").AsDateTime().WithDateTimeFilter();
            ctx.DesignOutput("EP Antispyware Signature Last Version").AsString().WithFilter(StringFilterRelations);
            ctx.DesignOutput("EP Antivirus Enabled").AsString().WithFilter(BooleanFilterRelations).WithBooleanBrowser();
            ctx.DesignOutput("EP Antivirus Signature Last Update").AsDateTime().WithDateTimeFilter();
            // This name has no space before "Version", and the OutputBindings entry for
            // EPAntivirusSignatureLastVersion uses the identical string. Any change must be made
            // in both places.
            ctx.DesignOutput("EP Antivirus Signature LastVersion").AsString().WithFilter(StringFilterRelations);
            ctx.DesignOutput("EP Client Version").AsString().WithFilter(StringFilterRelations);
            ctx.DesignOutput("EP Deployment Description").AsString().WithFilter(StringFilterRelations);
            ctx.DesignOutput("EP Deployment Error Code").AsNumber().WithFilter(NumberFilterRelations);
            ctx.DesignOutput("EP Deployment State").AsNumber().WithFilter(NumberFilterRelations);
            ctx.DesignOutput("EP Enabled").AsString().WithFilter(BooleanFilterRelations).WithBooleanBrowser();
            ctx.DesignOutput("EP Engine Version").AsString().WithFilter(StringFilterRelations);
            ctx.DesignOutput("EP Last Full Scan End").AsDateTime().WithDateTimeFilter();
            ctx.DesignOutput("EP Last Full Scan Start").AsDateTime().WithDateTimeFilter();
            ctx.DesignOutput("EP Infection Status").AsNumber().WithFilter(NumberFilterRelations);
            ctx.DesignOutput("EP Last Infection Time").AsDateTime().WithDateTimeFilter();
            ctx.DesignOutput("EP Last Quick Scan End").AsDateTime().WithDateTimeFilter();
            ctx.DesignOutput("EP Last Quick Scan Start").AsDateTime().WithDateTimeFilter();
            ctx.DesignOutput("EP Last Threat Name").AsString().WithFilter(StringFilterRelations);
            ctx.DesignOutput("EP Pending Full Scan").AsString().WithFilter(BooleanFilterRelations).WithBooleanBrowser();
            ctx.DesignOutput("EP Pending Manual Steps").AsString().WithFilter(BooleanFilterRelations).WithBooleanBrowser();
            ctx.DesignOutput("EP Pending Offline Scan").AsString().WithFilter(BooleanFilterRelations).WithBooleanBrowser();
            ctx.DesignOutput("EP Pending Reboot").AsString().WithFilter(BooleanFilterRelations).WithBooleanBrowser();
            ctx.DesignOutput("EP Policy Application Description").AsString().WithFilter(StringFilterRelations);
            ctx.DesignOutput("EP Policy Application Error Code").AsNumber().WithFilter(NumberFilterRelations);
            ctx.DesignOutput("EP Policy Application State").AsNumber().WithFilter(NumberFilterRelations);
            ctx.DesignOutput("EP Product Status").AsNumber().WithFilter(NumberFilterRelations);
            ctx.DesignOutput("Exchange Organization").AsString().WithFilter(StringFilterRelations);
            ctx.DesignOutput("Exchange Server").AsString().WithFilter(StringFilterRelations);
            ctx.DesignOutput("Is Active").AsString().WithFilter(BooleanFilterRelations).WithBooleanBrowser();
            ctx.DesignOutput("Is Always Internet").AsString().WithFilter(BooleanFilterRelations).WithBooleanBrowser();
            ctx.DesignOutput("Is AOA Capable").AsString().WithFilter(BooleanFilterRelations).WithBooleanBrowser();
            // Unlike the other "Is" outputs, this one is numeric with number relations. That
            // matches its UnsignedIntegerProperty binding.
            ctx.DesignOutput("Is Approved").AsNumber().WithFilter(NumberFilterRelations);
            ctx.DesignOutput("Is Assigned").AsString().WithFilter(BooleanFilterRelations).WithBooleanBrowser();
            ctx.DesignOutput("Is Blocked").AsString().WithFilter(BooleanFilterRelations).WithBooleanBrowser();
            ctx.DesignOutput("Is Client").AsString().WithFilter(BooleanFilterRelations).WithBooleanBrowser();
            ctx.DesignOutput("Is Decommissioned").AsString().WithFilter(BooleanFilterRelations).WithBooleanBrowser();
            ctx.DesignOutput("Is Direct").AsString().WithFilter(BooleanFilterRelations).WithBooleanBrowser();
            ctx.DesignOutput("Is Internet Enabled").AsString().WithFilter(BooleanFilterRelations).WithBooleanBrowser();
            ctx.DesignOutput("Is Obsolete").AsString().WithFilter(BooleanFilterRelations).WithBooleanBrowser();
            ctx.DesignOutput("Is Virtual Machine").AsString().WithFilter(BooleanFilterRelations).WithBooleanBrowser();
            ctx.DesignOutput("Last Active Time").AsDateTime().WithDateTimeFilter();
            ctx.DesignOutput("Last Client Check Time").AsDateTime().WithDateTimeFilter();
            ctx.DesignOutput("Last DDR").AsDateTime().WithDateTimeFilter();
            ctx.DesignOutput("Last Hardware Scan").AsDateTime().WithDateTimeFilter();
            ctx.DesignOutput("Last Installation Error").AsNumber().WithFilter(NumberFilterRelations);
            ctx.DesignOutput("Last MP Server Name").AsString().WithFilter(StringFilterRelations);
            ctx.DesignOutput("Last Policy Request").AsDateTime().WithDateTimeFilter();
            ctx.DesignOutput("Last Software Scan").AsDateTime().WithDateTimeFilter();
            ctx.DesignOutput("Last Status Message").AsDateTime().WithDateTimeFilter();
            // This exact spelling is the key shared with the LastSuccessSyncTimeUTC binding, so
            // editing only one side would break the link.
            ctx.DesignOutput("Last Successfull Sync Time (UTC)").AsDateTime().WithDateTimeFilter();
            ctx.DesignOutput("Latest Processing Attempt").AsDateTime().WithDateTimeFilter();
            // "Name" is also an input name. The input side and the output side are bound
            // separately, so the shared string does not tie the two together.
            ctx.DesignOutput("Name").AsString().WithFilter(StringFilterRelations);
            ctx.DesignOutput("Phone Number").AsString().WithFilter(StringFilterRelations);
            ctx.DesignOutput("Policy Application Status").AsString().WithFilter(StringFilterRelations);
            ctx.DesignOutput("Resource ID").AsNumber().WithFilter(NumberFilterRelations);
            ctx.DesignOutput("Resource Type").AsNumber().WithFilter(NumberFilterRelations);
            ctx.DesignOutput("Retire Status").AsNumber().WithFilter(NumberFilterRelations);
            ctx.DesignOutput("Site Code").AsString().WithFilter(StringFilterRelations);
            ctx.DesignOutput("SMS ID").AsString().WithFilter(StringFilterRelations);
            ctx.DesignOutput("Status").AsString().WithFilter(StringFilterRelations);
            ctx.DesignOutput("Suppress Auto Provision").AsString().WithFilter(BooleanFilterRelations).WithBooleanBrowser();
            ctx.DesignOutput("Unknown").AsString().WithFilter(BooleanFilterRelations).WithBooleanBrowser();
            ctx.DesignOutput("User Domain Name").AsString().WithFilter(StringFilterRelations);
            ctx.DesignOutput("User Name").AsString().WithFilter(StringFilterRelations);
            ctx.DesignOutput("Wipe Status").AsNumber().WithFilter(NumberFilterRelations);

            // Declared without a filter and with no OutputBindings entry, so no device property is
            // copied into it by this class.
            ctx.DesignOutput("PowerShell Warnings").AsString();
        }
        /// <summary>
        /// Holds no state; all behaviour comes from the overrides and the static binding
        /// properties.
        /// </summary>
        public GetDeviceCmd () {}
        
        /// <summary>
        /// An iterator property, so each read of it runs the body again and yields new binding
        /// objects. Each entry pairs a cmdlet parameter name (left) with a designer input name
        /// (right). BuildPsRequest is its only reader here.
        /// </summary>
        private static IEnumerable<InputBinding> InputBindings
        {
            get
            {
                // For example, the designer input "ID" is passed to Get-CMDevice as the parameter
                // "Id".
                yield return BindInput.StringParameter("Id").To("ID");
                yield return BindInput.StringParameter("Name").To("Name");
                yield return BindInput.StringParameter("CollectionId").To("Collection ID");
                yield return BindInput.StringParameter("CollectionName").To("Collection Name");
                yield return BindInput.StringParameter("ThreatId").To("Threat ID");
                yield return BindInput.StringParameter("ThreatName").To("Threat Name");
            }
        }
        /// <summary>
        /// An iterator like InputBindings that pairs a PowerShell property name with a published
        /// output name. The typed factory method picks how the property value is read. DoExecute
        /// reads this property twice, once for the filter and once for the publisher, and each read
        /// produces a fresh sequence of the same bindings.
        /// </summary>
        private static IEnumerable<OutputBinding> OutputBindings
        {
            get
            {
                // Date properties are read with DateTimeProperty to match the AsDateTime outputs
                // declared in DoDesign.
                yield return BindOutput.DateTimeProperty("ADLastLogonTime").To("AD Last Logon Time");
                yield return BindOutput.StringProperty("ADSiteName").To("AD Site Name");
                yield return BindOutput.StringProperty("AMTFullVersion").To("AMT Full Version");
                // Signed and unsigned readers both feed outputs declared AsNumber. The choice
                // follows the property's own type on the returned object.
                yield return BindOutput.UnsignedIntegerProperty("AMTStatus").To("AMT Status");
                yield return BindOutput.IntegerProperty("ClientActiveStatus").To("Client Active Status");
                yield return BindOutput.UnsignedIntegerProperty("ClientCertType").To("Client Certificate Type");
                yield return BindOutput.IntegerProperty("ClientCheckPass").To("Client Check Pass");
                yield return BindOutput.UnsignedIntegerProperty("ClientEdition").To("Client Edition");
                yield return BindOutput.IntegerProperty("ClientRemediationSuccess").To("Client Remediation Success");
                yield return BindOutput.UnsignedIntegerProperty("ClientType").To("Client Type");
                yield return BindOutput.StringProperty("ClientVersion").To("Client Version");
                yield return BindOutput.StringProperty("DeviceAccessState").To("Device Access State");
                yield return BindOutput.StringProperty("DeviceOS").To("Device OS");
                yield return BindOutput.StringProperty("DeviceType").To("Device Type");
                yield return BindOutput.StringProperty("Domain").To("Domain");
                yield return BindOutput.StringProperty("EASDeviceID").To("EAS Device ID");
                // BoolProperty reads a flag that DoDesign declares AsString with a boolean
                // browser.
                yield return BindOutput.BoolProperty("EPAntispywareEnabled").To("EP Antispyware Enabled");
                yield return BindOutput.DateTimeProperty("EPAntispywareSignatureLastUpdateDateTime").To("EP Antispyware Signature Last Update");
                yield return BindOutput.StringProperty("EPAntispywareSignatureLastVersion").To("EP Antispyware Signature Last Version");
                yield return BindOutput.BoolProperty("EPAntivirusEnabled").To("EP Antivirus Enabled");
                yield return BindOutput.DateTimeProperty("EPAntivirusSignatureLastUpdateDateTime").To("EP Antivirus Signature Last Update");
                yield return BindOutput.StringProperty("EPAntivirusSignatureLastVersion").To("EP Antivirus Signature LastVersion");
                yield return BindOutput.StringProperty("EPClientVersion").To("EP Client Version");
                yield return BindOutput.StringProperty("EPDeploymentDescription").To("EP Deployment Description");
                yield return BindOutput.UnsignedIntegerProperty("EPDeploymentErrorCode").To("EP Deployment Error Code");
                yield return BindOutput.UnsignedIntegerProperty("EPDeploymentState").To("EP Deployment State");
                yield return BindOutput.BoolProperty("EPEnabled").To("EP Enabled");
                yield return BindOutput.StringProperty("EPEngineVersion").To("EP Engine Version");
                yield return BindOutput.DateTimeProperty("EPLastFullScanDateTimeEnd").To("EP Last Full Scan End");
                yield return BindOutput.DateTimeProperty("EPLastFullScanDateTimeStart").To("EP Last Full Scan Start");
                yield return BindOutput.UnsignedIntegerProperty("EPInfectionStatus").To("EP Infection Status");
                yield return BindOutput.DateTimeProperty("EPLastInfectionTime").To("EP Last Infection Time");
                yield return BindOutput.DateTimeProperty("EPLastQuickScanDateTimeEnd").To("EP Last Quick Scan End");
                yield return BindOutput.DateTimeProperty("EPLastQuickScanDateTimeStart").To("EP Last Quick Scan Start");
                yield return BindOutput.StringProperty("EPLastThreatName").To("EP Last Threat Name");
                yield return BindOutput.BoolProperty("EPPendingFullScan").To("EP Pending Full Scan");
                yield return BindOutput.BoolProperty("EPPendingManualSteps").To("EP Pending Manual Steps");
                yield return BindOutput.BoolProperty("EPPendingOfflineScan").To("EP Pending Offline Scan");
                yield return BindOutput.BoolProperty("EPPendingReboot").To("EP Pending Reboot");
                yield return BindOutput.StringProperty("EPPolicyApplicationDescription").To("EP Policy Application Description");
                yield return BindOutput.UnsignedIntegerProperty("EPPolicyApplicationErrorCode").To("EP Policy Application Error Code");
                yield return BindOutput.UnsignedIntegerProperty("EPPolicyApplicationState").To("EP Policy Application State");
                yield return BindOutput.UnsignedIntegerProperty("EPProductStatus").To("EP Product Status");
                yield return BindOutput.StringProperty("ExchangeOrganization").To("Exchange Organization");
                yield return BindOutput.StringProperty("ExchangeServer").To("Exchange Server");
                yield return BindOutput.BoolProperty("IsActive").To("Is Active");
                yield return BindOutput.BoolProperty("IsAlwaysInternet").To("Is Always Internet");
                yield return BindOutput.BoolProperty("IsAOACapable").To("Is AOA Capable");
                // Read as an unsigned integer rather than a flag, consistent with its AsNumber
                // declaration.
                yield return BindOutput.UnsignedIntegerProperty("IsApproved").To("Is Approved");
                yield return BindOutput.BoolProperty("IsAssigned").To("Is Assigned");
                yield return BindOutput.BoolProperty("IsBlocked").To("Is Blocked");
                yield return BindOutput.BoolProperty("IsClient").To("Is Client");
                yield return BindOutput.BoolProperty("IsDecommissioned").To("Is Decommissioned");
                yield return BindOutput.BoolProperty("IsDirect").To("Is Direct");
                yield return BindOutput.BoolProperty("IsInternetEnabled").To("Is Internet Enabled");
                yield return BindOutput.BoolProperty("IsObsolete").To("Is Obsolete");
                yield return BindOutput.BoolProperty("IsVirtualMachine").To("Is Virtual Machine");
                yield return BindOutput.DateTimeProperty("LastActiveTime").To("Last Active Time");
                yield return BindOutput.DateTimeProperty("LastClientCheckTime").To("Last Client Check Time");
                yield return BindOutput.DateTimeProperty("LastDDR").To("Last DDR");
                yield return BindOutput.DateTimeProperty("LastHardwareScan").To("Last Hardware Scan");
                yield return BindOutput.UnsignedIntegerProperty("LastInstallationError").To("Last Installation Error");
                yield return BindOutput.StringProperty("LastMPServerName").To("Last MP Server Name");
                yield return BindOutput.DateTimeProperty("LastPolicyRequest").To("Last Policy Request");
                yield return BindOutput.DateTimeProperty("LastSoftwareScan").To("Last Software Scan");
                yield return BindOutput.DateTimeProperty("LastStatusMessage").To("Last Status Message");
                // The property name and the published name differ in wording, so this line is the
                // only place where the two are connected.
                yield return BindOutput.DateTimeProperty("LastSuccessSyncTimeUTC").To("Last Successfull Sync Time (UTC)");
                yield return BindOutput.DateTimeProperty("LatestProcessingAttempt").To("Latest Processing Attempt");
                // Published under "Name", the same string as the input named "Name" in
                // InputBindings. The two lists are consumed separately.
                yield return BindOutput.StringProperty("Name").To("Name");
                yield return BindOutput.StringProperty("PhoneNumber").To("Phone Number");
                yield return BindOutput.StringProperty("PolicyApplicationStatus").To("Policy Application Status");
                yield return BindOutput.UnsignedIntegerProperty("ResourceID").To("Resource ID");
                yield return BindOutput.UnsignedIntegerProperty("ResourceType").To("Resource Type");
                yield return BindOutput.UnsignedIntegerProperty("RetireStatus").To("Retire Status");
                yield return BindOutput.StringProperty("SiteCode").To("Site Code");
                yield return BindOutput.StringProperty("SMSID").To("SMS ID");
                yield return BindOutput.StringProperty("Status").To("Status");
                yield return BindOutput.BoolProperty("SuppressAutoProvision").To("Suppress Auto Provision");
                yield return BindOutput.BoolProperty("Unknown").To("Unknown");
                yield return BindOutput.StringProperty("UserDomainName").To("User Domain Name");
                yield return BindOutput.StringProperty("UserName").To("User Name");
                yield return BindOutput.UnsignedIntegerProperty("WipeStatus").To("Wipe Status");
            }
        }

        /// <summary>
        /// Runs in a fixed order: build the filter, build the request and attach the filter,
        /// execute once through the gateway, then hand the result to a publisher. The filter has to
        /// exist before the request is sent because it is attached to the request rather than
        /// applied to the returned objects here.
        /// </summary>
        protected override IPsObjectPublisher DoExecute(IExecuteContext ctx)
        {
            // The filter builder receives OutputBindings together with ctx.ActivityFilters. This
            // lets filters chosen against published names be matched with the bound properties.
            var filter = FilterBuilder.Instance(OutputBindings).Build(ctx.ActivityFilters);

            // BuildPsRequest returns a built PsRequest, and WithFilter is chained on its result.
            var request = BuildPsRequest(ctx).WithFilter(filter);

            // A single gateway call carries both the cmdlet's inputs and the filter.
            var result = ctx.PsGateway.Execute(request);

            // The publisher uses the same OutputBindings to turn each returned object into
            // published values.
            return new PsObjectPublisher(result, OutputBindings)
            {
                ItemCountPublishName = "Device Count"
            };
        }
        /// <summary>
        /// Needs only input access, so it takes IInputContext. DoExecute passes its IExecuteContext
        /// here, which therefore also serves as an input context.
        /// </summary>
        private static PsRequest BuildPsRequest(IInputContext ctx)
        {
            // The cmdlet name is fixed, so every run of this activity calls Get-CMDevice and
            // varies only by the bound parameters.
            var builder = new PsRequestBuilder("Get-CMDevice");
            // Reads each designer input named in InputBindings from the context and attaches it to
            // the request as the paired cmdlet parameter.
            builder.BindInputs(InputBindings, ctx);

            return builder.Build();
        }

        /// <summary>
        /// Adds no checks of its own, so any combination of the optional inputs, including none at
        /// all, passes this step unchanged.
        /// </summary>
        protected override void Validate(IExecuteContext ctx)
        {
        }
    }
}
