/*
 * Updates a Configuration Manager package with Set-CMPackage and publishes the package's name and
 * ID read back with Get-CMPackage. The package is identified by ID or by name, chosen through the
 * redesigning Update By input. DoExecute makes up to three calls in a fixed order: the main
 * Set-CMPackage with every bound input, then a second Set-CMPackage with only multicast settings
 * when multicast is allowed, then a Get-CMPackage whose result feeds the outputs. Because the
 * first call can rename the package, the later calls find it through AddIdentifyingParameter,
 * which prefers the new name.
 */
using System;
using System.Collections.Generic;
using Evmeto.IntegrationPack.Microsoft.SystemCenter.Domain;
using Evmeto.Common.PowerShellFramework.Bind;
using Evmeto.Common.PowerShellFramework.Context;
using Evmeto.Common.PowerShellFramework.PsGateway;
using Evmeto.Common.PowerShellFramework;
using Evmeto.IntegrationPack.Microsoft.SystemCenter.Strings.Sccm;

namespace Evmeto.IntegrationPack.Microsoft.SystemCenter.Commands.Sccm
{
    public class UpdatePackageCmd : ActivityCommand
    {
        #region Design

        protected override void DoDesign(IDesignContext ctx)
        {
            ctx.DesignInput("Update By")
                .AsString()
                .WithListBrowser(Display.UpdateByOptions.List)
                .WithDefaultValue("ID")
                .WithRedesign();

            // Designs only the identifier input for the chosen mode. Before Update By is set it is
            // treated as "ID", and a value other than "ID" or "Name" designs neither.
            switch (ctx.ContainsInput("Update By") ? ctx["Update By"].AsString() : "ID")
            {
                case "ID":
                    ctx.DesignInput("Package ID").AsString();
                    break;
                case "Name":
                    ctx.DesignInput("Package Name").AsString();
                    break;
            }

            ctx.DesignInput("Description").AsString().NotRequired();
            // All inputs from here down are optional; the boolean ones offer true as their default
            // in the designer.
            ctx.DesignInput("Distribution Priority").AsString().WithListBrowser(Display.DistributionPriorityOptions.List).WithDefaultValue("Medium").NotRequired();
            ctx.DesignInput("Enable Binary Delta Replication").AsBool().WithBoolBrowser().WithDefaultValue(true).NotRequired();
            ctx.DesignInput("Forced Disconnect Delay (Minutes)").AsInt32().NotRequired();
            ctx.DesignInput("Forced Disconnect Enabled").AsBool().WithBoolBrowser().WithDefaultValue(true).NotRequired();
            ctx.DesignInput("Forced Disconnect Number Retries").AsInt32().NotRequired();
            ctx.DesignInput("Language").AsString().NotRequired();
            ctx.DesignInput("Manufacturer").AsString().NotRequired();
            ctx.DesignInput("MIF File Name").AsString().NotRequired();
            ctx.DesignInput("MIF Name").AsString().NotRequired();
            ctx.DesignInput("MIF Publisher").AsString().NotRequired();
            ctx.DesignInput("MIF Version").AsString().NotRequired();
            ctx.DesignInput("Multicast Allow").AsBool().WithBoolBrowser().WithDefaultValue(true).NotRequired();
            ctx.DesignInput("Multicast Encrypt").AsBool().WithBoolBrowser().WithDefaultValue(true).NotRequired();
            ctx.DesignInput("Multicast Transfer Only").AsBool().WithBoolBrowser().WithDefaultValue(true).NotRequired();
            ctx.DesignInput("New Name").AsString().NotRequired();
            ctx.DesignInput("Path").AsString().NotRequired();
            ctx.DesignInput("Persist Content In Cache").AsBool().WithBoolBrowser().WithDefaultValue(true).NotRequired();
            ctx.DesignInput("Prestage Behavior").AsString().WithListBrowser(Display.PrestageBehaviorOptions.List).WithDefaultValue("OnDemand").NotRequired();
            ctx.DesignInput("Send To Preferred Distribution Point").AsBool().WithBoolBrowser().WithDefaultValue(true).NotRequired();
            ctx.DesignInput("Share Name").AsString().NotRequired();
            // Share Type has no entry in InputBindings; UpdatePackage turns it into a
            // Set-CMPackage parameter by hand.
            ctx.DesignInput("Share Type").AsString().WithListBrowser(Display.ShareTypeOptions.List).WithDefaultValue("ShareCommon").NotRequired();
            ctx.DesignInput("Version").AsString().NotRequired();

            ctx.DesignOutput("Package ID").AsString();
            ctx.DesignOutput("Package Name").AsString();
        }

        #endregion

        #region Execute

        /// <summary>
        /// Both Id and Name are bound, but only the identifier input the design created exists for
        /// a given mode. The multicast inputs are bound here and are also read again in
        /// UpdatePackageMulticast.
        /// </summary>
        private static IEnumerable<InputBinding> InputBindings
        {
            get
            {
                yield return BindInput.StringParameter("Id").To("Package ID");
                yield return BindInput.StringParameter("Name").To("Package Name");
                yield return BindInput.StringParameter("Description").To("Description");
                yield return BindInput.StringParameter("Priority").To("Distribution Priority");
                yield return BindInput.BoolParameter("EnableBinaryDeltaReplication").To("Enable Binary Delta Replication");
                yield return BindInput.IntegerParameter("DisconnectUserFromDistributionPointMins").To("Forced Disconnect Delay (Minutes)");
                yield return BindInput.BoolParameter("DisconnectUserFromDistributionPoint").To("Forced Disconnect Enabled");
                yield return BindInput.IntegerParameter("DisconnectUserFromDistributionPointRetry").To("Forced Disconnect Number Retries");
                yield return BindInput.StringParameter("Language").To("Language");
                yield return BindInput.StringParameter("Manufacturer").To("Manufacturer");
                yield return BindInput.StringParameter("MifFileName").To("MIF File Name");
                yield return BindInput.StringParameter("MifName").To("MIF Name");
                yield return BindInput.StringParameter("MifPublisher").To("MIF Publisher");
                yield return BindInput.StringParameter("MifVersion").To("MIF Version");
                yield return BindInput.BoolParameter("MulticastAllow").To("Multicast Allow");
                yield return BindInput.BoolParameter("MulticastEncrypt").To("Multicast Encrypt");
                yield return BindInput.BoolParameter("MulticastTransferOnly").To("Multicast Transfer Only");
                yield return BindInput.StringParameter("NewName").To("New Name");
                yield return BindInput.StringParameter("Path").To("Path");
                yield return BindInput.BoolParameter("PersistContentInCache").To("Persist Content In Cache");
                yield return BindInput.StringParameter("CustomPackageShareName").To("Share Name");
                yield return BindInput.StringParameter("PrestageBehavior").To("Prestage Behavior");
                yield return BindInput.BoolParameter("SendToPreferredDistributionPoint").To("Send To Preferred Distribution Point");
                yield return BindInput.StringParameter("Version").To("Version");
            }
        }

        private static IEnumerable<OutputBinding> OutputBindings
        {
            get
            {
                // Read from the Get-CMPackage response, so the outputs reflect the package after
                // both updates, including any new name.
                yield return BindOutput.StringProperty("Name").To("Package Name");
                yield return BindOutput.StringProperty("PackageId").To("Package ID");
            }
        }

        protected override IPsObjectPublisher DoExecute(IExecuteContext ctx)
        {
            // Order matters: the main update, which may rename the package, must run before the
            // calls that look the package up by its current name.
            UpdatePackage(ctx);
            UpdatePackageMulticast(ctx);
            return new PsObjectPublisher(GetPackage(ctx), OutputBindings);
        }

        private static void UpdatePackage(IExecuteContext ctx)
        {
            var builder = new PsRequestBuilder("Set-CMPackage");
            builder.BindInputs(InputBindings, ctx);
            var request = builder.Build();

            // Maps the share choice to CopyToPackageShareOnDistributionPoint: ShareSpecific gives
            // true, ShareCommon gives false, and any other value adds nothing.
            if (ctx.ContainsInput("Share Type"))
            {
                switch (ctx["Share Type"].AsString())
                {
                    case "ShareSpecific":
                        request.AddParameter("CopyToPackageShareOnDistributionPoint", true);
                        break;
                    case "ShareCommon":
                        request.AddParameter("CopyToPackageShareOnDistributionPoint", false);
                        break;
                }
            }

            ctx.PsGateway.Execute(request);
        }

        private static void UpdatePackageMulticast(IExecuteContext ctx)
        {
            // Runs only when Multicast Allow is present and true.
            if (!ctx.ContainsInput("Multicast Allow"))
                return;

            if (!ctx["Multicast Allow"].AsBoolean())
                return;

            // Built from scratch rather than from InputBindings, so it carries only
            // MulticastAllow, the two optional multicast flags and the package identifier.
            var request = PsRequest.Create("Set-CMPackage");
            request.AddParameter("MulticastAllow", true);

            if (ctx.ContainsInput("Multicast Encrypt"))
                request.AddParameter("MulticastEncrypt", ctx["Multicast Encrypt"].AsBoolean());

            if (ctx.ContainsInput("Multicast Transfer Only"))
                request.AddParameter("MulticastTransferOnly", ctx["Multicast Transfer Only"].AsBoolean());

            // Counted before the identifier is added. With only MulticastAllow there is nothing
            // beyond what the first call sent, so no second call is made. For example, Allow true
            // and Encrypt false give 2 parameters, and the call runs.
            if (request.Parameters.Count <= 1)
                return;

            AddIdentifyingParameter(ctx, request);
            ctx.PsGateway.Execute(request);
        }

        private static PsResponse GetPackage(IExecuteContext ctx)
        {
            var request = PsRequest.Create("Get-CMPackage");
            AddIdentifyingParameter(ctx, request);
            return ctx.PsGateway.Execute(request);
        }

        /// <summary>
        /// In ID mode the package ID is not changed by the update, so Package ID is used. In Name
        /// mode a New Name input wins, because the first Set-CMPackage has already renamed the
        /// package: Package Name "A" with New Name "B" looks up "B". Any other mode adds no
        /// identifier.
        /// </summary>
        private static void AddIdentifyingParameter(IExecuteContext ctx, PsRequest request)
        {
            switch (ctx["Update By"].AsString())
            {
                case "ID":
                    request.AddParameter("Id", ctx["Package ID"].AsString());
                    break;
                case "Name":
                    request.AddParameter("Name", ctx.ContainsInput("New Name") ? ctx["New Name"].AsString() : ctx["Package Name"].AsString());
                    break;
            }
        }

        #endregion

        #region Validate

        protected override void Validate(IExecuteContext ctx)
        {
            // Requires the identifier input that matches the mode; a mode other than "ID" or
            // "Name" requires neither.
            switch (ctx["Update By"].AsString())
            {
                case "ID":
                    ValidateRequiredInput("Package ID", ctx);
                    break;
                case "Name":
                    ValidateRequiredInput("Package Name", ctx);
                    break;
            }
        }

        #endregion
    }
}
