/*
 * Creates a Configuration Manager package by running New-CMPackage with a name and optional
 * details. BuildRequest turns the six design inputs into cmdlet parameters through InputBindings.
 * DoExecute sends the request through the gateway and hands the returned objects to a
 * PsObjectPublisher. The publisher reads the properties listed in OutputBindings into the
 * published outputs.
 */
using Evmeto.Common.PowerShellFramework.Bind;
using Evmeto.Common.PowerShellFramework.Context;
using Evmeto.Common.PowerShellFramework.PsGateway;
using Evmeto.IntegrationPack.Microsoft.SystemCenter.Domain;
using System.Collections.Generic;

namespace Evmeto.IntegrationPack.Microsoft.SystemCenter.Commands.Sccm
{
    public class CreatePackageCmd : ActivityCommand
    {
        protected override void DoDesign(IDesignContext ctx)
        {
            ctx.DesignInput("Name").AsString();
            ctx.DesignInput("Description").AsString().NotRequired();
            ctx.DesignInput("Language").AsString().NotRequired();
            ctx.DesignInput("Manufacturer").AsString().NotRequired();
            ctx.DesignInput("Path").AsString().WithFolderBrowser().NotRequired();
            ctx.DesignInput("Version").AsString().NotRequired();

            ctx.DesignOutput("Package Name").AsString();
            ctx.DesignOutput("Package ID").AsString();
            ctx.DesignOutput("Package Type").AsNumber();
        }


        /// <summary>
        /// Each entry binds a cmdlet parameter, named first, to the designer input whose label is
        /// given to To. Each of those labels is declared in DoDesign.
        /// </summary>
        static IEnumerable<InputBinding> InputBindings
        {
            get
            {
                yield return BindInput.StringParameter("Name").To("Name");
                yield return BindInput.StringParameter("Description").To("Description");
                yield return BindInput.StringParameter("Language").To("Language");
                yield return BindInput.StringParameter("Manufacturer").To("Manufacturer");
                yield return BindInput.StringParameter("Path").To("Path");
                yield return BindInput.StringParameter("Version").To("Version");
            }
        }


        /// <summary>
        /// Reads three properties of each returned object. The object's Name property feeds the
        /// output labelled Package Name, so the published label differs from the property name.
        /// </summary>
        static IEnumerable<OutputBinding> OutputBindings
        {
            get
            {
                yield return BindOutput.StringProperty("Name").To("Package Name");
                yield return BindOutput.StringProperty("PackageId").To("Package ID");
                yield return BindOutput.StringProperty("PackageType").To("Package Type");
            }
        }


        protected override IPsObjectPublisher DoExecute(IExecuteContext ctx)
        {
            PsRequest request = BuildRequest(ctx);

            return new PsObjectPublisher(ctx.PsGateway.Execute(request), OutputBindings);

        }

        static PsRequest BuildRequest(IExecuteContext ctx)
        {
            var builder = new PsRequestBuilder("New-CMPackage");
            builder.BindInputs(InputBindings, ctx);

            return builder.Build();
        }


        /// <summary>
        /// Only Name is enforced, matching the one input DoDesign leaves required.
        /// </summary>
        protected override void Validate(IExecuteContext ctx)
        {
            ValidateRequiredInput("Name", ctx);
        }
    }
}
