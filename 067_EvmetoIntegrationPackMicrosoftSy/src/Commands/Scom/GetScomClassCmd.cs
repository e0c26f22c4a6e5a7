/*
 * Exposes the Get-SCOMClass cmdlet as an Orchestrator activity. DoDesign declares two optional
 * inputs and the published outputs, along with the filter relations each output accepts. At run
 * time DoExecute builds a filter from the activity's filters and OutputBindings and attaches it to
 * a Get-SCOMClass request built from InputBindings. It runs that request through the context's
 * PowerShell gateway and hands the response to a publisher together with the same OutputBindings.
 * The output names declared in DoDesign are the strings that OutputBindings maps cmdlet properties
 * onto, for example "Display Name" for DisplayName.
 */
using System.Collections.Generic;
using Microsoft.SystemCenter.Orchestrator.Integration;
using Evmeto.Common.PowerShellFramework.Bind;
using Evmeto.Common.PowerShellFramework.Context;
using Evmeto.Common.PowerShellFramework.PsGateway;
using Evmeto.IntegrationPack.Microsoft.SystemCenter.Domain;

namespace Evmeto.IntegrationPack.Microsoft.SystemCenter.Commands.Scom
{
    public class GetScomClassCmd : ActivityCommand
    {
        protected override void DoDesign(IDesignContext ctx)
        {
            ctx.DesignInput("Display Name").AsString().NotRequired();
            ctx.DesignInput("Name").AsString().NotRequired();

            // This output has no entry in OutputBindings; DoExecute sets the publisher's
            // ItemCountPublishName to this same string.
            ctx.DesignOutput("Class Count").AsNumber();

            // Designed as a string offering only Equal and NotEqual with a boolean browser, while
            // OutputBindings reads it with BoolProperty; Extension and Hosted follow the same
            // pattern.
            ctx.DesignOutput("Abstract").AsString().WithFilter(Relation.Equal | Relation.NotEqual).WithBooleanBrowser();
            ctx.DesignOutput("Accessibility").AsString().WithFilter(Relation.Any);
            ctx.DesignOutput("Base").AsString();
            ctx.DesignOutput("Comment").AsString().WithFilter(Relation.Any);
            ctx.DesignOutput("Description").AsString().WithFilter(Relation.Any);
            ctx.DesignOutput("Display Name").AsString().WithFilter(Relation.Any);
            ctx.DesignOutput("Extension").AsString().WithFilter(Relation.Equal | Relation.NotEqual).WithBooleanBrowser();
            ctx.DesignOutput("Hosted").AsString().WithFilter(Relation.Equal | Relation.NotEqual).WithBooleanBrowser();
            ctx.DesignOutput("Id").AsString().WithFilter(Relation.Any);
            ctx.DesignOutput("Identifier").AsString();
            ctx.DesignOutput("Instance Name").AsString().WithFilter(Relation.Any);
            ctx.DesignOutput("Language Code").AsString().WithFilter(Relation.Any);
            // Date outputs take the date-time filter instead of Relation flags and are read with
            // DateTimeProperty in OutputBindings.
            ctx.DesignOutput("Last Modified").AsDateTime().WithDateTimeFilter();
            ctx.DesignOutput("Management Group").AsString();
            ctx.DesignOutput("Management Group Id").AsString().WithFilter(Relation.Any);
            ctx.DesignOutput("Name").AsString().WithFilter(Relation.Any);
            ctx.DesignOutput("Status").AsString().WithFilter(Relation.Any);
            ctx.DesignOutput("Time Added").AsDateTime().WithDateTimeFilter();
            ctx.DesignOutput("Xml Tag").AsString().WithFilter(Relation.Any);

            // Declared here but not mapped in OutputBindings.
            ctx.DesignOutput("PowerShell Warnings").AsString();
        }

        /// <summary>
        /// An iterator property, so every read runs the body again and yields the four bindings
        /// afresh. Each binding ties a cmdlet parameter to an activity input name, and the
        /// credential binding combines two inputs, user and password, into the single Credential
        /// parameter.
        /// </summary>
        private static IEnumerable<InputBinding> InputBindings
        {
            get
            {
                yield return BindInput.StringListParameter("ComputerName").To("Computer Name");
                yield return BindInput.StringListParameter("DisplayName").To("Display Name");
                yield return BindInput.StringListParameter("Name").To("Name");
                yield return BindInput.CredentialParameter("Credential").To("SCOM User", "SCOM User Password");
            }
        }

        /// <summary>
        /// Each binding reads one property of the returned objects and publishes it under the To
        /// name. Identifier is read with the untyped Property, while the others use a typed reader.
        /// </summary>
        private static IEnumerable<OutputBinding> OutputBindings
        {
            get
            {
                yield return BindOutput.BoolProperty("Abstract").To("Abstract");
                yield return BindOutput.StringProperty("Accessibility").To("Accessibility");
                yield return BindOutput.StringProperty("Base").To("Base");
                yield return BindOutput.StringProperty("Comment").To("Comment");
                yield return BindOutput.StringProperty("Description").To("Description");
                yield return BindOutput.StringProperty("DisplayName").To("Display Name");
                yield return BindOutput.BoolProperty("Extension").To("Extension");
                yield return BindOutput.BoolProperty("Hosted").To("Hosted");
                yield return BindOutput.StringProperty("Id").To("Id");
                yield return BindOutput.Property("Identifier").To("Identifier");
                yield return BindOutput.StringProperty("InstanceName").To("Instance Name");
                yield return BindOutput.StringProperty("LanguageCode").To("Language Code");
                yield return BindOutput.DateTimeProperty("LastModified").To("Last Modified");
                yield return BindOutput.StringProperty("ManagementGroup").To("Management Group");
                yield return BindOutput.StringProperty("ManagementGroupId").To("Management Group Id");
                yield return BindOutput.StringProperty("Name").To("Name");
                yield return BindOutput.StringProperty("Status").To("Status");
                yield return BindOutput.DateTimeProperty("TimeAdded").To("Time Added");
                yield return BindOutput.StringProperty("XmlTag").To("Xml Tag");
            }
        }

        protected override IPsObjectPublisher DoExecute(IExecuteContext ctx)
        {
            // OutputBindings is read here and again for the publisher, and each read enumerates a
            // new sequence. The filter is built first so WithFilter can attach it to the request
            // before execution.
            var filter = FilterBuilder.Instance(OutputBindings).Build(ctx.ActivityFilters);
            var request = BuildPsRequest(ctx).WithFilter(filter);
            var powerShellResponse = ctx.PsGateway.Execute(request);

            return new PsObjectPublisher(powerShellResponse, OutputBindings) { ItemCountPublishName = "Class Count" };
        }

        /// <summary>
        /// Needs only the input context: the inputs are bound onto a builder for Get-SCOMClass, and
        /// the finished request is returned.
        /// </summary>
        private static PsRequest BuildPsRequest(IInputContext ctx)
        {
            var builder = new PsRequestBuilder("Get-SCOMClass");
            builder.BindInputs(InputBindings, ctx);
            return builder.Build();
        }

        protected override void Validate(IExecuteContext ctx)
        {
            // There aren't any users-entered values that require validation
        }
    }
}
