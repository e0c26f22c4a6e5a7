// ReSharper disable CheckNamespace

using System.Collections.Generic;
using Evmeto.Common.PowerShellFramework.Bind;
using Evmeto.Common.PowerShellFramework.Context;
using Evmeto.Common.PowerShellFramework.PsGateway;
using Evmeto.IntegrationPack.Microsoft.SystemCenter.Commands;
using Evmeto.IntegrationPack.Microsoft.SystemCenter.Domain;
using Microsoft.SystemCenter.Orchestrator.Integration;

namespace Evmeto.IntegrationPack.Microsoft.SystemCenter.Commands.Scom
{
    /// <summary>
    /// Gets Operations Manager tasks.
    /// <para>
    /// UP-56
    /// </para>
    /// </summary>
    public class GetScomTaskCmd : ActivityCommand
    {
        /// <summary>
        /// Gets the activity design
        /// </summary>
        protected override void DoDesign(IDesignContext ctx)
        {
            // Both inputs are optional strings whose names must equal the ones InputBindings
            // passes to To(). That is "Display Name" and "Name" here.
            ctx.DesignInput("Display Name").AsString().NotRequired();
            ctx.DesignInput("Name").AsString().NotRequired();

            // Task Count is published through ItemCountPublishName in DoExecute, not through a
            // binding, so the string there must match this one exactly.
            ctx.DesignOutput("Task Count").AsNumber();
            // Boolean outputs are strings with a boolean browser. Their Relation flags are OR-ed
            // into one value that allows only EqualTo and NotEqualTo. Enabled is bound with
            // BoolProperty.
            ctx.DesignOutput("Enabled").AsString().WithFilter(Relation.EqualTo | Relation.NotEqualTo).WithBooleanBrowser();
            ctx.DesignOutput("Target").AsString().WithFilter(Relation.EqualTo | Relation.NotEqualTo | Relation.Contains | Relation.DoesNotContain | Relation.StartsWith | Relation.EndsWith | Relation.Matches | Relation.DoesNotMatch);
            // Timeout is the one numeric output besides the count. It offers EqualTo, NotEqualTo
            // and the four ordering relations instead of the string relations, and its binding
            // reads the property with IntegerProperty.
            ctx.DesignOutput("Timeout").AsNumber().WithFilter(Relation.EqualTo | Relation.NotEqualTo | Relation.LessThan | Relation.LessThanOrEqualTo | Relation.GreaterThan | Relation.GreaterThanOrEqualTo);
            ctx.DesignOutput("Remotable").AsString().WithFilter(Relation.EqualTo | Relation.NotEqualTo).WithBooleanBrowser();
            // Text outputs such as Run Location combine all eight string relations into a single
            // flag value.
            ctx.DesignOutput("Run Location").AsString().WithFilter(Relation.EqualTo | Relation.NotEqualTo | Relation.Contains | Relation.DoesNotContain | Relation.StartsWith | Relation.EndsWith | Relation.Matches | Relation.DoesNotMatch);
            ctx.DesignOutput("Can Suspend").AsString().WithFilter(Relation.EqualTo | Relation.NotEqualTo).WithBooleanBrowser();
            ctx.DesignOutput("Can Cancel").AsString().WithFilter(Relation.EqualTo | Relation.NotEqualTo).WithBooleanBrowser();
            ctx.DesignOutput("Category").AsString().WithFilter(Relation.EqualTo | Relation.NotEqualTo | Relation.Contains | Relation.DoesNotContain | Relation.StartsWith | Relation.EndsWith | Relation.Matches | Relation.DoesNotMatch);
            ctx.DesignOutput("Probe Action").AsString().WithFilter(Relation.EqualTo | Relation.NotEqualTo | Relation.Contains | Relation.DoesNotContain | Relation.StartsWith | Relation.EndsWith | Relation.Matches | Relation.DoesNotMatch);
            ctx.DesignOutput("Write Action").AsString().WithFilter(Relation.EqualTo | Relation.NotEqualTo | Relation.Contains | Relation.DoesNotContain | Relation.StartsWith | Relation.EndsWith | Relation.Matches | Relation.DoesNotMatch);
            ctx.DesignOutput("Xml Tag").AsString().WithFilter(Relation.EqualTo | Relation.NotEqualTo | Relation.Contains | Relation.DoesNotContain | Relation.StartsWith | Relation.EndsWith | Relation.Matches | Relation.DoesNotMatch);
            ctx.DesignOutput("Accessibility").AsString().WithFilter(Relation.EqualTo | Relation.NotEqualTo | Relation.Contains | Relation.DoesNotContain | Relation.StartsWith | Relation.EndsWith | Relation.Matches | Relation.DoesNotMatch);
            // Management Group declares no filter, while Management Group Id on the next line can
            // be filtered with any string relation.
            ctx.DesignOutput("Management Group").AsString();
            ctx.DesignOutput("Management Group Id").AsString().WithFilter(Relation.EqualTo | Relation.NotEqualTo | Relation.Contains | Relation.DoesNotContain | Relation.StartsWith | Relation.EndsWith | Relation.Matches | Relation.DoesNotMatch);
            ctx.DesignOutput("Identifier").AsString().WithFilter(Relation.EqualTo | Relation.NotEqualTo | Relation.Contains | Relation.DoesNotContain | Relation.StartsWith | Relation.EndsWith | Relation.Matches | Relation.DoesNotMatch);
            ctx.DesignOutput("Name").AsString().WithFilter(Relation.EqualTo | Relation.NotEqualTo | Relation.Contains | Relation.DoesNotContain | Relation.StartsWith | Relation.EndsWith | Relation.Matches | Relation.DoesNotMatch);
            ctx.DesignOutput("Id").AsString().WithFilter(Relation.EqualTo | Relation.NotEqualTo | Relation.Contains | Relation.DoesNotContain | Relation.StartsWith | Relation.EndsWith | Relation.Matches | Relation.DoesNotMatch);
            ctx.DesignOutput("Display Name").AsString().WithFilter(Relation.EqualTo | Relation.NotEqualTo | Relation.Contains | Relation.DoesNotContain | Relation.StartsWith | Relation.EndsWith | Relation.Matches | Relation.DoesNotMatch);
            ctx.DesignOutput("Description").AsString().WithFilter(Relation.EqualTo | Relation.NotEqualTo | Relation.Contains | Relation.DoesNotContain | Relation.StartsWith | Relation.EndsWith | Relation.Matches | Relation.DoesNotMatch);
            ctx.DesignOutput("Language Code").AsString().WithFilter(Relation.EqualTo | Relation.NotEqualTo | Relation.Contains | Relation.DoesNotContain | Relation.StartsWith | Relation.EndsWith | Relation.Matches | Relation.DoesNotMatch);
            ctx.DesignOutput("Comment").AsString().WithFilter(Relation.EqualTo | Relation.NotEqualTo | Relation.Contains | Relation.DoesNotContain | Relation.StartsWith | Relation.EndsWith | Relation.Matches | Relation.DoesNotMatch);
            ctx.DesignOutput("Status").AsString().WithFilter(Relation.EqualTo | Relation.NotEqualTo | Relation.Contains | Relation.DoesNotContain | Relation.StartsWith | Relation.EndsWith | Relation.Matches | Relation.DoesNotMatch);
            // Last Modified and Time Added use the date-time filter and are bound with
            // DateTimeProperty.
            ctx.DesignOutput("Last Modified").AsDateTime().WithDateTimeFilter();
            ctx.DesignOutput("Time Added").AsDateTime().WithDateTimeFilter();
            ctx.DesignOutput("Instance Name").AsString().WithFilter(Relation.EqualTo | Relation.NotEqualTo | Relation.Contains | Relation.DoesNotContain | Relation.StartsWith | Relation.EndsWith | Relation.Matches | Relation.DoesNotMatch);
            // This output has no binding in OutputBindings and declares no filter.
            ctx.DesignOutput("PowerShell Warnings").AsString();
        }

        /// <summary>
        /// This property maps activity inputs to Get-SCOMTask parameters. Its iterator body runs
        /// anew on each enumeration, so every pass calls BindInput again.
        /// </summary>
        private static IEnumerable<InputBinding> InputBindings
        {
            get
            {
                yield return BindInput.StringListParameter("ComputerName").To("Computer Name");
                // The designed input is a single string, but it is bound to a string list
                // parameter. Name on the next line is handled the same way.
                yield return BindInput.StringListParameter("DisplayName").To("Display Name");
                yield return BindInput.StringListParameter("Name").To("Name");
                // Two inputs, the user and the password, are combined into the single Credential
                // parameter.
                yield return BindInput.CredentialParameter("Credential").To("SCOM User", "SCOM User Password");
            }
        }

        /// <summary>
        /// This property links each property of the returned task objects to a published data name
        /// from DoDesign, for example "RunLocation" to "Run Location". The binding type sets how
        /// the value is read. FilterBuilder and PsObjectPublisher in DoExecute each enumerate this
        /// sequence, and each enumeration reruns the getter.
        /// </summary>
        private static IEnumerable<OutputBinding> OutputBindings
        {
            get
            {
                yield return BindOutput.BoolProperty("Enabled").To("Enabled");
                yield return BindOutput.StringProperty("Target").To("Target");
                // Timeout is read as an integer, which matches its declaration as a number output
                // with comparison relations.
                yield return BindOutput.IntegerProperty("Timeout").To("Timeout");
                yield return BindOutput.BoolProperty("Remotable").To("Remotable");
                yield return BindOutput.StringProperty("RunLocation").To("Run Location");
                yield return BindOutput.BoolProperty("CanSuspend").To("Can Suspend");
                yield return BindOutput.BoolProperty("CanCancel").To("Can Cancel");
                yield return BindOutput.StringProperty("Category").To("Category");
                yield return BindOutput.StringProperty("ProbeAction").To("Probe Action");
                yield return BindOutput.StringProperty("WriteAction").To("Write Action");
                yield return BindOutput.StringProperty("XmlTag").To("Xml Tag");
                yield return BindOutput.StringProperty("Accessibility").To("Accessibility");
                // ManagementGroup is read as a string. Its designed output carries no filter.
                yield return BindOutput.StringProperty("ManagementGroup").To("Management Group");
                yield return BindOutput.StringProperty("ManagementGroupId").To("Management Group Id");
                yield return BindOutput.StringProperty("Identifier").To("Identifier");
                yield return BindOutput.StringProperty("Name").To("Name");
                yield return BindOutput.StringProperty("Id").To("Id");
                yield return BindOutput.StringProperty("DisplayName").To("Display Name");
                yield return BindOutput.StringProperty("Description").To("Description");
                yield return BindOutput.StringProperty("LanguageCode").To("Language Code");
                yield return BindOutput.StringProperty("Comment").To("Comment");
                yield return BindOutput.StringProperty("Status").To("Status");
                yield return BindOutput.DateTimeProperty("LastModified").To("Last Modified");
                yield return BindOutput.DateTimeProperty("TimeAdded").To("Time Added");
                // InstanceName is the last binding. Every designed output except Task Count and
                // PowerShell Warnings has an entry above.
                yield return BindOutput.StringProperty("InstanceName").To("Instance Name");
            }
        }


        /// <summary>
        /// Executes the activity
        /// </summary>
        protected override IPsObjectPublisher DoExecute(IExecuteContext ctx)
        {
            // Build filters
            var filter = FilterBuilder
                .Instance(OutputBindings)
                .Build(ctx.ActivityFilters);

            // Build the Request
            PsRequest request = BuildPsRequest(ctx)
                .WithFilter(filter);

            // Execute the request
            var psObjects = ctx.PsGateway.Execute(request);
            // DoExecute first builds a filter from OutputBindings and the activity filters, then
            // attaches it to the request before the gateway executes it. The publisher receives
            // the returned objects along with the same bindings, and it publishes the number of
            // items under "Task Count".
            return new PsObjectPublisher(psObjects, OutputBindings)
            {
                ItemCountPublishName = "Task Count"
            };
        }

        /// <summary>
        /// This method builds a request without a filter. DoExecute adds the filter to the built
        /// request through WithFilter.
        /// </summary>
        private static PsRequest BuildPsRequest(IInputContext ctx)
        {
            // The builder is created with the name of the PowerShell command that the gateway
            // runs.
            var rb = new PsRequestBuilder("Get-SCOMTask");
            // Parameters from InputBindings are taken from ctx here, before Build produces the
            // request.
            rb.BindInputs(InputBindings, ctx);

            return rb.Build();
        }

        /// <summary>
        /// No checks are added before execution. Since Id is optional, no value or absence of a
        /// value is rejected here.
        /// </summary>
        protected override void Validate(IExecuteContext ctx)
        {
            
        }
    }
}
