/*
 * Creates a Configuration Manager program by running the New-CMProgram cmdlet through the
 * PowerShell gateway. At design time the chosen Program Type decides which optional inputs are
 * offered: a Standard set or a Device set. Program Name, Package ID and Command Line are offered
 * for both types. At run time the input bindings map activity inputs onto cmdlet parameters, the
 * program name is added under a parameter whose name depends on the type, and the gateway's result
 * is published through the output bindings. Validate requires only the three common inputs.
 */
using System.Collections.Generic;
using Evmeto.Common.PowerShellFramework.Bind;
using Evmeto.Common.PowerShellFramework.Context;
using Evmeto.Common.PowerShellFramework.PsGateway;
using Evmeto.IntegrationPack.Microsoft.SystemCenter.Domain;
using Evmeto.IntegrationPack.Microsoft.SystemCenter.Strings.Sccm;

namespace Evmeto.IntegrationPack.Microsoft.SystemCenter.Commands.Sccm
{
    public class CreateProgramCmd : ActivityCommand
    {
        /// <summary>
        /// Declares the inputs and outputs; the Program Type value read back partway through picks
        /// which optional inputs are added, so that input must be designed before the switch.
        /// </summary>
        protected override void DoDesign(IDesignContext ctx)
        {
            ctx
                .DesignInput("Program Type")
                .AsString()
                .WithListBrowser(Display.ProgramTypeOptions.List)
                .WithDefaultValue("Standard")
                .WithRedesign();

            // When no Program Type input exists yet, the Standard set is designed by default,
            // matching the list default set just above.
            var programTypeValue = ctx.ContainsInput("Program Type")
                ? ctx["Program Type"].AsString()
                : "Standard";

            ctx
                .DesignInput("Program Name")
                .AsString();

            ctx
                .DesignInput("Package ID")
                .AsString();

            ctx
                .DesignInput("Command Line")
                .AsString();

            // A Program Type matching neither case adds no optional inputs, leaving only the
            // common inputs and the outputs.
            switch (programTypeValue)
            {
                // Standard programs get run-behaviour inputs such as drive mapping, run mode, user
                // interaction and duration, all optional with list defaults where a fixed set of
                // values applies.
                case "Standard":
                    ctx
                        .DesignInput("Disk Space Requirement")
                        .AsInt32()
                        .NotRequired();
                    ctx
                        .DesignInput("Disk Space Unit")
                        .AsString()
                        .WithListBrowser(Display.DiskSpaceUnitOptions.List)
                        .WithDefaultValue("MB")
                        .NotRequired();
                    ctx
                        .DesignInput("Drive Letter")
                        .AsString()
                        .NotRequired();
                    ctx
                        .DesignInput("Drive Mode")
                        .AsString()
                        .WithListBrowser(Display.DriveModeOptions.List)
                        .WithDefaultValue("RenameWithUnc")
                        .NotRequired();
                    ctx
                        .DesignInput("Duration (Minutes)")
                        .AsInt32()
                        .NotRequired();
                    ctx
                        .DesignInput("Program Run Type")
                        .AsString()
                        .WithListBrowser(Display.ProgramRunTypeOptions.List)
                        .WithDefaultValue("OnlyWhenNoUserIsLoggedOn")
                        .NotRequired();
                    ctx
                        .DesignInput("Reconnect")
                        .AsBool()
                        .WithBoolBrowser()
                        .WithDefaultValue(false)
                        .NotRequired();
                    ctx
                        .DesignInput("Run Mode")
                        .AsString()
                        .WithListBrowser(Display.RunModeOptions.List)
                        .WithDefaultValue("RunWithAdministrativeRights")
                        .NotRequired();
                    ctx
                        .DesignInput("Run Type")
                        .AsString()
                        .WithListBrowser(Display.RunTypeOptions.List)
                        .WithDefaultValue("Normal")
                        .NotRequired();
                    ctx
                        .DesignInput("User Interaction")
                        .AsBool()
                        .WithBoolBrowser()
                        .WithDefaultValue(false)
                        .NotRequired();
                    ctx
                        .DesignInput("Working Directory")
                        .AsString()
                        .NotRequired();
                    break;

                // Device programs share the disk space and working directory inputs with Standard
                // but add folder, comment, download timing and requirement inputs instead of the
                // run-behaviour ones.
                case "Device":
                    ctx
                        .DesignInput("Command Line Folder")
                        .AsString()
                        .NotRequired();
                    ctx
                        .DesignInput("Comment")
                        .AsString()
                        .NotRequired();
                    ctx
                        .DesignInput("Disk Space Requirement")
                        .AsInt32()
                        .NotRequired();
                    ctx
                        .DesignInput("Disk Space Unit")
                        .AsString()
                        .WithListBrowser(Display.DiskSpaceUnitOptions.List)
                        .WithDefaultValue("MB")
                        .NotRequired();
                    ctx
                        .DesignInput("Download Program Type")
                        .AsString()
                        .WithListBrowser(Display.DownloadProgramTypeOptions.List)
                        .WithDefaultValue("AsSoonAsPossible")
                        .NotRequired();
                    ctx
                        .DesignInput("Requirement")
                        .AsString()
                        .NotRequired();
                    ctx
                        .DesignInput("Working Directory")
                        .AsString()
                        .NotRequired();
                    break;
            }

            // These three outputs match, name for name, the targets of OutputBindings further
            // down.
            ctx
                .DesignOutput("Program Name")
                .AsString();

            ctx
                .DesignOutput("Package Name")
                .AsString();

            ctx
                .DesignOutput("Package ID")
                .AsString();
        }

        /// <summary>
        /// Lists the parameters of both program types in one sequence, so the Standard and Device
        /// inputs are all bound from a single list. Program Name and Program Type are left out: the
        /// name needs a type-specific parameter and the type is not passed on. As an iterator, each
        /// read of the property yields a fresh sequence.
        /// </summary>
        private static IEnumerable<InputBinding> InputBindings
        {
            get
            {
                yield return BindInput.StringParameter("CommandLine").To("Command Line");
                yield return BindInput.StringParameter("PackageId").To("Package ID");
                yield return BindInput.StringParameter("DiskSpaceRequirement").To("Disk Space Requirement");
                yield return BindInput.StringParameter("DiskSpaceUnit").To("Disk Space Unit");
                yield return BindInput.StringParameter("DriveLetter").To("Drive Letter");
                yield return BindInput.StringParameter("DriveMode").To("Drive Mode");
                // Duration is the only input here bound as an integer parameter; Reconnect and
                // User Interaction are bound as booleans and the rest as strings.
                yield return BindInput.IntegerParameter("Duration").To("Duration (Minutes)");
                yield return BindInput.StringParameter("ProgramRunType").To("Program Run Type");
                yield return BindInput.BoolParameter("Reconnect").To("Reconnect");
                yield return BindInput.StringParameter("RunMode").To("Run Mode");
                yield return BindInput.StringParameter("RunType").To("Run Type");
                yield return BindInput.BoolParameter("UserInteraction").To("User Interaction");
                yield return BindInput.StringParameter("WorkingDirectory").To("Working Directory");
                yield return BindInput.StringParameter("CommandLineFolder").To("Command Line Folder");
                yield return BindInput.StringParameter("Comment").To("Comment");
                yield return BindInput.StringParameter("DownloadProgramType").To("Download Program Type");
                yield return BindInput.StringParameter("Requirement").To("Requirement");
            }
        }

        /// <summary>
        /// Reads the ProgramName, PackageName and PackageId properties of the returned objects into
        /// the three activity outputs designed above.
        /// </summary>
        private static IEnumerable<OutputBinding> OutputBindings
        {
            get
            {
                yield return BindOutput.StringProperty("ProgramName").To("Program Name");
                yield return BindOutput.StringProperty("PackageName").To("Package Name");
                yield return BindOutput.StringProperty("PackageId").To("Package ID");
            }
        }

        /// <summary>
        /// Builds the cmdlet request, runs it through the context's gateway, and hands the result
        /// to a publisher together with OutputBindings to produce the activity's outputs.
        /// </summary>
        protected override IPsObjectPublisher DoExecute(IExecuteContext ctx)
        {
            var request = BuildRequest(ctx);

            return new PsObjectPublisher(
                ctx.PsGateway.Execute(request),
                OutputBindings);
        }

        /// <summary>
        /// Binds the listed inputs first, then adds the program name afterwards, because the cmdlet
        /// parameter that carries it differs by program type.
        /// </summary>
        private static PsRequest BuildRequest(IExecuteContext ctx)
        {
            var request = new PsRequestBuilder("New-CMProgram")
                .BindInputs(InputBindings, ctx)
                .Build();

            var programName = ctx["Program Name"].AsString();
            var programTypeValue = ctx["Program Type"].AsString();

            // For example, Program Type "Device" with Program Name "Setup" adds DeviceProgramName
            // = "Setup"; Program Type "Standard" would add StandardProgramName instead. Any other
            // type value adds neither parameter.
            switch (programTypeValue)
            {
                case "Standard":
                    request.AddParameter("StandardProgramName", programName);
                    break;

                case "Device":
                    request.AddParameter("DeviceProgramName", programName);
                    break;
            }

            return request;
        }

        /// <summary>
        /// Only Program Name, Package ID and Command Line are checked; the optional Standard and
        /// Device inputs are not validated here.
        /// </summary>
        protected override void Validate(IExecuteContext ctx)
        {
            ValidateRequiredInput("Program Name", ctx);
            ValidateRequiredInput("Package ID", ctx);
            ValidateRequiredInput("Command Line", ctx);
        }
    }
}
