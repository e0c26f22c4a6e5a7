/*
 * Exposes the Get-SCOMMonitor cmdlet as an Orchestrator activity, following the same design, bind
 * and execute path as the other SCOM query commands. DoDesign declares the optional Name and
 * Display Name inputs, the count output and the monitor properties with the filter relations each
 * allows. DoExecute turns the activity filters into a request filter using OutputBindings and
 * attaches it to a request built from InputBindings. It executes the request through the context's
 * gateway and wraps the response in a publisher that maps each returned property to its published
 * name and reports the item count as "Monitor Count".
 */
using System.Collections.Generic;
using Microsoft.SystemCenter.Orchestrator.Integration;
using Evmeto.Common.PowerShellFramework.Bind;
using Evmeto.Common.PowerShellFramework.Context;
using Evmeto.Common.PowerShellFramework.PsGateway;
using Evmeto.IntegrationPack.Microsoft.SystemCenter.Domain;

namespace Evmeto.IntegrationPack.Microsoft.SystemCenter.Commands.Scom
{
    public class GetScomMonitorCmd : ActivityCommand
    {
        protected override void DoDesign(IDesignContext ctx)
        {
            ctx.DesignInput("Name").AsString().NotRequired();
            ctx.DesignInput("Display Name").AsString().NotRequired();

            // Kept apart from OutputBindings; DoExecute gives this exact name to the publisher as
            // ItemCountPublishName.
            ctx.DesignOutput("Monitor Count").AsNumber();

            ctx.DesignOutput("Accessibility").AsString().WithFilter(Relation.Any);
            // Offers no filter, and OutputBindings reads it with the untyped Property rather than
            // a string reader.
            ctx.DesignOutput("Alert Settings").AsString();
            ctx.DesignOutput("Algorithm").AsString().WithFilter(Relation.Any);
            ctx.DesignOutput("Category").AsString().WithFilter(Relation.Any);
            ctx.DesignOutput("Comment").AsString().WithFilter(Relation.Any);
            ctx.DesignOutput("Description").AsString().WithFilter(Relation.Any);
            ctx.DesignOutput("Display Name").AsString().WithFilter(Relation.Any);
            // Enabled is a free string with every relation, unlike the boolean-style outputs
            // below, which are limited to Equal and NotEqual.
            ctx.DesignOutput("Enabled").AsString().WithFilter(Relation.Any);
            // Designed as a string with a boolean browser but read through BoolProperty; Remotable
            // is handled the same way.
            ctx.DesignOutput("Has Non Category Override").AsString().WithFilter(Relation.Equal | Relation.NotEqual).WithBooleanBrowser();
            ctx.DesignOutput("Id").AsString().WithFilter(Relation.Any);
            ctx.DesignOutput("Identifier").AsString();
            ctx.DesignOutput("Instance Name").AsString().WithFilter(Relation.Any);
            ctx.DesignOutput("Language Code").AsString().WithFilter(Relation.Any);
            ctx.DesignOutput("Last Modified").AsDateTime().WithDateTimeFilter();
            ctx.DesignOutput("Management Group").AsString();
            ctx.DesignOutput("Management Group Id").AsString().WithFilter(Relation.Any);
            ctx.DesignOutput("Name").AsString().WithFilter(Relation.Any);
            // Parent Monitor ID and Target are published without filter support, so they cannot
            // narrow the results.
            ctx.DesignOutput("Parent Monitor ID").AsString();
            ctx.DesignOutput("Priority").AsString().WithFilter(Relation.Any);
            ctx.DesignOutput("Remotable").AsString().WithFilter(Relation.Equal | Relation.NotEqual).WithBooleanBrowser();
            ctx.DesignOutput("Run As").AsString().WithFilter(Relation.Any);
            ctx.DesignOutput("Status").AsString().WithFilter(Relation.Any);
            ctx.DesignOutput("Target").AsString();
            ctx.DesignOutput("Time Added").AsDateTime().WithDateTimeFilter();
            ctx.DesignOutput("Xml Tag").AsString().WithFilter(Relation.Any);

            // Declared here but not mapped in OutputBindings.
            ctx.DesignOutput("PowerShell Warnings").AsString();
        }

        /// <summary>
        /// Every read of this iterator yields the four parameter bindings again. The credential
        /// binding joins the user and password inputs into one Credential parameter, and the other
        /// three each map a string list parameter to one input.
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
        /// Maps returned object properties to the published names declared in DoDesign. Here
        /// Identifier is read as a string, while Alert Settings uses the untyped Property.
        /// </summary>
        private static IEnumerable<OutputBinding> OutputBindings
        {
            get
            {
                yield return BindOutput.StringProperty("Accessibility").To("Accessibility");
                yield return BindOutput.Property("AlertSettings").To("Alert Settings");
                yield return BindOutput.StringProperty("Algorithm").To("Algorithm");
                yield return BindOutput.StringProperty("Category").To("Category");
                yield return BindOutput.StringProperty("Comment").To("Comment");
                yield return BindOutput.StringProperty("Description").To("Description");
                yield return BindOutput.StringProperty("DisplayName").To("Display Name");
                yield return BindOutput.StringProperty("Enabled").To("Enabled");
                yield return BindOutput.BoolProperty("HasNonCategoryOverride").To("Has Non Category Override");
                yield return BindOutput.StringProperty("Id").To("Id");
                yield return BindOutput.StringProperty("Identifier").To("Identifier");
                yield return BindOutput.StringProperty("InstanceName").To("Instance Name");
                yield return BindOutput.StringProperty("LanguageCode").To("Language Code");
                yield return BindOutput.DateTimeProperty("LastModified").To("Last Modified");
                yield return BindOutput.StringProperty("ManagementGroup").To("Management Group");
                yield return BindOutput.StringProperty("ManagementGroupId").To("Management Group Id");
                yield return BindOutput.StringProperty("Name").To("Name");
                yield return BindOutput.StringProperty("ParentMonitorID").To("Parent Monitor ID");
                yield return BindOutput.StringProperty("Priority").To("Priority");
                yield return BindOutput.BoolProperty("Remotable").To("Remotable");
                yield return BindOutput.StringProperty("RunAs").To("Run As");
                yield return BindOutput.StringProperty("Status").To("Status");
                yield return BindOutput.StringProperty("Target").To("Target");
                yield return BindOutput.DateTimeProperty("TimeAdded").To("Time Added");
                yield return BindOutput.StringProperty("XmlTag").To("Xml Tag");
            }
        }

        protected override IPsObjectPublisher DoExecute(IExecuteContext ctx)
        {
            // OutputBindings is enumerated once here and once more for the publisher, each time
            // through a new iterator. The filter goes onto the request before it is sent to the
            // gateway.
            var filter = FilterBuilder.Instance(OutputBindings).Build(ctx.ActivityFilters);
            var request = BuildPsRequest(ctx).WithFilter(filter);
            var powerShellResponse = ctx.PsGateway.Execute(request);

            // The item count is published under the name declared first among the outputs in
            // DoDesign.
            return new PsObjectPublisher(powerShellResponse, OutputBindings) { ItemCountPublishName = "Monitor Count" };
        }

        /// <summary>
        /// Builds the Get-SCOMMonitor request by binding the declared inputs from the input context
        /// onto a builder and returning the built request.
        /// </summary>
        private static PsRequest BuildPsRequest(IInputContext ctx)
        {
            var builder = new PsRequestBuilder("Get-SCOMMonitor");
            builder.BindInputs(InputBindings, ctx);
            return builder.Build();
        }

        protected override void Validate(IExecuteContext ctx)
        {
            // There aren't any users-entered values that require validation
        }
    }
}
