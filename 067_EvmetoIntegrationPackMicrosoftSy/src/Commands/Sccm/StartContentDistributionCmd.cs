/*
 * Starts distribution of Configuration Manager content through Start-CMContentDistribution. The
 * design asks for a content type and a lookup kind, then defines a single input whose label joins
 * the two. InputBindings holds a binding for each label that join can produce, plus the target
 * inputs. Execution builds the request from these bindings, runs it and publishes nothing from the
 * response.
 */
using System;
using System.Collections.Generic;
using Evmeto.IntegrationPack.Microsoft.SystemCenter.Domain;
using Evmeto.IntegrationPack.Microsoft.SystemCenter.Strings.Sccm;
using Evmeto.Common.PowerShellFramework.Bind;
using Evmeto.Common.PowerShellFramework.Context;
using Evmeto.Common.PowerShellFramework.PsGateway;
using Evmeto.Common.PowerShellFramework;

namespace Evmeto.IntegrationPack.Microsoft.SystemCenter.Commands.Sccm
{
    public class StartContentDistributionCmd : ActivityCommand
    {
        #region Design

        protected override void DoDesign(IDesignContext ctx)
        {
            // WithRedesign on both selectors rebuilds the design when either changes, so the
            // combined input below follows the current choice.
            ctx.DesignInput("Content Type")
                .AsString()
                .WithListBrowser(Display.ContentTypeOptions.List)
                .WithDefaultValue("Application")
                .WithRedesign();

            ctx.DesignInput("Find Content By")
                .AsString()
                .WithListBrowser(Display.SearchByOptions.List)
                .WithDefaultValue("ID")
                .WithRedesign();

            var contentType = ctx.ContainsInput("Content Type")
                ? ctx["Content Type"].AsString()
                : "Application";

            var searchBy = ctx.ContainsInput("Find Content By")
                ? ctx["Find Content By"].AsString()
                : "ID";

            // Joins type and lookup kind with a space. For example, "Application" and "ID" give
            // "Application ID", which InputBindings maps to ApplicationId, and "Boot Image" with
            // "Name" would give "Boot Image Name", mapped to BootImageName. A label matches a
            // binding only when the chosen option strings spell one of the labels there.
            ctx.DesignInput(string.Format("{0} {1}", contentType, searchBy)).AsString();

            // The three target inputs are all optional; each is bound as a string list.
            ctx.DesignInput("Collection Name")
                .AsString()
                .NotRequired();

            ctx.DesignInput("Distribution Point Group Name")
                .AsString()
                .NotRequired();

            ctx.DesignInput("Distribution Point Name")
                .AsString()
                .NotRequired();

            // The dependency-detection input is designed only for applications; for other content
            // types it is never offered.
            if (contentType == "Application")
            {
                ctx.DesignInput("Disable Detect Associated Content Dependencies")
                    .AsBool()
                    .WithBoolBrowser()
                    .WithDefaultValue(true)
                    .NotRequired();
            }

            ctx.DesignOutput("PowerShell Warnings")
                .AsString();
        }

        #endregion

        #region Execute

        /// <summary>
        /// Twenty bindings cover every type-and-lookup label. In any one design only one content
        /// label is defined as an input, alongside the three target inputs and, for applications,
        /// the dependency switch.
        /// </summary>
        private static IEnumerable<InputBinding> InputBindings
        {
            get
            {
                yield return BindInput.StringListParameter("ApplicationId").To("Application ID");
                yield return BindInput.StringListParameter("ApplicationName").To("Application Name");
                yield return BindInput.StringListParameter("BootImageId").To("Boot Image ID");
                yield return BindInput.StringListParameter("BootImageName").To("Boot Image Name");
                yield return BindInput.StringListParameter("DeploymentPackageId").To("Deployment Package ID");
                yield return BindInput.StringListParameter("DeploymentPackageName").To("Deployment Package Name");
                yield return BindInput.StringListParameter("DriverPackageId").To("Driver Package ID");
                yield return BindInput.StringListParameter("DriverPackageName").To("Driver Package Name");
                yield return BindInput.StringListParameter("OperatingSystemImageId").To("Operating System Image ID");
                yield return BindInput.StringListParameter("OperatingSystemImageName").To("Operating System Image Name");
                yield return BindInput.StringListParameter("OperatingSystemInstallerId").To("Operating System Installer ID");
                yield return BindInput.StringListParameter("OperatingSystemInstallerName").To("Operating System Installer Name");
                yield return BindInput.StringListParameter("PackageId").To("Package ID");
                yield return BindInput.StringListParameter("PackageName").To("Package Name");
                yield return BindInput.StringListParameter("TaskSequenceId").To("Task Sequence ID");
                yield return BindInput.StringListParameter("TaskSequenceName").To("Task Sequence Name");
                yield return BindInput.StringListParameter("CollectionName").To("Collection Name");
                yield return BindInput.SwitchParameter("DisableContentDependencyDetection").To("Disable Detect Associated Content Dependencies");
                yield return BindInput.StringListParameter("DistributionPointGroupName").To("Distribution Point Group Name");
                yield return BindInput.StringListParameter("DistributionPointName").To("Distribution Point Name");
            }
        }

        protected override IPsObjectPublisher DoExecute(IExecuteContext ctx)
        {
            var request = BuildRequest(ctx);
            // The response is discarded and NullPublisher is returned, so no values are published
            // from the cmdlet's output.
            ctx.PsGateway.Execute(request);
            return new NullPublisher();
        }

        private static PsRequest BuildRequest(IInputContext ctx)
        {
            var builder = new PsRequestBuilder("Start-CMContentDistribution");
            builder.BindInputs(InputBindings, ctx);
            return builder.Build();
        }

        #endregion

        #region Validate

        protected override void Validate(IExecuteContext ctx)
        {
            // Only the two selectors are checked; the combined content input and the targets are
            // not validated here.
            ValidateRequiredInput("Content Type", ctx);
            ValidateRequiredInput("Find Content By", ctx);
        }

        #endregion
    }
}
