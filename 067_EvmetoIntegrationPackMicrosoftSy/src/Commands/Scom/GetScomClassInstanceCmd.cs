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
    /// Gets state information for Operations Manager monitoring class instances in a management group.
    /// <para>
    /// UP-56
    /// </para>
    /// </summary>
    public class GetScomClassInstanceCmd : ActivityCommand
    {
        /// <summary>
        /// Gets the activity design
        /// </summary>
        protected override void DoDesign(IDesignContext ctx)
        {
            // Both inputs are optional strings. Their names are the keys that InputBindings reads
            // back through To("Display Name") and To("Name"), so renaming one here means renaming
            // it there too.
            ctx.DesignInput("Display Name").AsString().NotRequired();
            ctx.DesignInput("Name").AsString().NotRequired();

            // This number output has no entry in OutputBindings. DoExecute fills it through
            // ItemCountPublishName on the publisher rather than from a property of the returned
            // objects, so the two spellings of "Class Instance Count" must stay identical.
            ctx.DesignOutput("Class Instance Count").AsNumber();
            // Boolean outputs are declared as strings with a boolean browser and offer only
            // EqualTo and NotEqualTo. Relation values are bit flags, so the OR yields one value
            // that carries both. The binding for this output reads the IsManaged property as a
            // bool.
            ctx.DesignOutput("Is Managed").AsString().WithFilter(Relation.EqualTo | Relation.NotEqualTo).WithBooleanBrowser();
            // Free-text outputs offer the full set of eight string relations, including the
            // Matches and DoesNotMatch pair, all combined into one flag value.
            ctx.DesignOutput("Health State").AsString().WithFilter(Relation.EqualTo | Relation.NotEqualTo | Relation.Contains | Relation.DoesNotContain | Relation.StartsWith | Relation.EndsWith | Relation.Matches | Relation.DoesNotMatch);
            // Date and time outputs use the date-time filter instead of a Relation set. Their
            // bindings in OutputBindings are DateTimeProperty entries.
            ctx.DesignOutput("State Last Modified").AsDateTime().WithDateTimeFilter();
            ctx.DesignOutput("Is Available").AsString().WithFilter(Relation.EqualTo | Relation.NotEqualTo).WithBooleanBrowser();
            ctx.DesignOutput("Availability Last Modified").AsDateTime().WithDateTimeFilter();
            ctx.DesignOutput("In Maintenance Mode").AsString().WithFilter(Relation.EqualTo | Relation.NotEqualTo).WithBooleanBrowser();
            ctx.DesignOutput("Maintenance Mode Last Modified").AsDateTime().WithDateTimeFilter();
            // This output and Management Pack Class Ids are bound as string list properties and
            // declare no filter, so neither offers relations to an activity filter.
            ctx.DesignOutput("Monitoring Class Ids").AsString();
            ctx.DesignOutput("Least Derived Non Abstract Monitoring Class Id").AsString().WithFilter(Relation.EqualTo | Relation.NotEqualTo | Relation.Contains | Relation.DoesNotContain | Relation.StartsWith | Relation.EndsWith | Relation.Matches | Relation.DoesNotMatch);
            // Management Group declares no filter, while Management Group Id further down offers
            // the full string relation set.
            ctx.DesignOutput("Management Group").AsString();
            ctx.DesignOutput("Name").AsString().WithFilter(Relation.EqualTo | Relation.NotEqualTo | Relation.Contains | Relation.DoesNotContain | Relation.StartsWith | Relation.EndsWith | Relation.Matches | Relation.DoesNotMatch);
            ctx.DesignOutput("Path").AsString().WithFilter(Relation.EqualTo | Relation.NotEqualTo | Relation.Contains | Relation.DoesNotContain | Relation.StartsWith | Relation.EndsWith | Relation.Matches | Relation.DoesNotMatch);
            ctx.DesignOutput("Display Name").AsString().WithFilter(Relation.EqualTo | Relation.NotEqualTo | Relation.Contains | Relation.DoesNotContain | Relation.StartsWith | Relation.EndsWith | Relation.Matches | Relation.DoesNotMatch);
            // The published name is "FullName" without a space. The binding in OutputBindings uses
            // the same spelling, and the two must match.
            ctx.DesignOutput("FullName").AsString().WithFilter(Relation.EqualTo | Relation.NotEqualTo | Relation.Contains | Relation.DoesNotContain | Relation.StartsWith | Relation.EndsWith | Relation.Matches | Relation.DoesNotMatch);
            ctx.DesignOutput("Management Pack Class Ids").AsString();
            ctx.DesignOutput("Least Derived Non Abstract Management Pack Class Id").AsString().WithFilter(Relation.EqualTo | Relation.NotEqualTo | Relation.Contains | Relation.DoesNotContain | Relation.StartsWith | Relation.EndsWith | Relation.Matches | Relation.DoesNotMatch);
            ctx.DesignOutput("Time Added").AsDateTime().WithDateTimeFilter();
            // Declared and bound as a string, since it holds a user name, so it carries a string
            // filter.
            ctx.DesignOutput("Last Modified By").AsString().WithFilter(Relation.EqualTo | Relation.NotEqualTo | Relation.Contains | Relation.DoesNotContain | Relation.StartsWith | Relation.EndsWith | Relation.Matches | Relation.DoesNotMatch);
            // Last Modified and Time Added are dates bound with DateTimeProperty, while Last
            // Modified By above is bound with StringProperty.
            ctx.DesignOutput("Last Modified").AsDateTime().WithDateTimeFilter();
            ctx.DesignOutput("Is New").AsString().WithFilter(Relation.EqualTo | Relation.NotEqualTo).WithBooleanBrowser();
            ctx.DesignOutput("Has Changes").AsString().WithFilter(Relation.EqualTo | Relation.NotEqualTo).WithBooleanBrowser();
            ctx.DesignOutput("Id").AsString().WithFilter(Relation.EqualTo | Relation.NotEqualTo | Relation.Contains | Relation.DoesNotContain | Relation.StartsWith | Relation.EndsWith | Relation.Matches | Relation.DoesNotMatch);
            ctx.DesignOutput("Management Group Id").AsString().WithFilter(Relation.EqualTo | Relation.NotEqualTo | Relation.Contains | Relation.DoesNotContain | Relation.StartsWith | Relation.EndsWith | Relation.Matches | Relation.DoesNotMatch);
            // This is one of the five boolean outputs, which are declared the same way as Is
            // Managed and bound with BoolProperty.
            ctx.DesignOutput("Groups As Different Type").AsString().WithFilter(Relation.EqualTo | Relation.NotEqualTo).WithBooleanBrowser();
            ctx.DesignOutput("View Name").AsString().WithFilter(Relation.EqualTo | Relation.NotEqualTo | Relation.Contains | Relation.DoesNotContain | Relation.StartsWith | Relation.EndsWith | Relation.Matches | Relation.DoesNotMatch);
            ctx.DesignOutput("Object Mode").AsString().WithFilter(Relation.EqualTo | Relation.NotEqualTo | Relation.Contains | Relation.DoesNotContain | Relation.StartsWith | Relation.EndsWith | Relation.Matches | Relation.DoesNotMatch);
            // This output has no entry in OutputBindings and declares no filter.
            ctx.DesignOutput("PowerShell Warnings").AsString();
        }

        /// <summary>
        /// This property maps activity inputs to parameters of Get-SCOMClassInstance. As an
        /// iterator getter, its body runs again, calling BindInput anew, each time the property is
        /// enumerated.
        /// </summary>
        private static IEnumerable<InputBinding> InputBindings
        {
            get
            {
                yield return BindInput.StringListParameter("ComputerName").To("Computer Name");
                // Display Name is designed as a single string but bound here as a string list
                // parameter. The same holds for Name on the next line.
                yield return BindInput.StringListParameter("DisplayName").To("Display Name");
                yield return BindInput.StringListParameter("Name").To("Name");
                // One Credential parameter is formed from two inputs, "SCOM User" and "SCOM User
                // Password", unlike the other bindings, which each take a single input.
                yield return BindInput.CredentialParameter("Credential").To("SCOM User", "SCOM User Password");
            }
        }

        /// <summary>
        /// Each entry pairs a property name on the objects the cmdlet returns with a published data
        /// name declared in DoDesign. The BindOutput method chosen (Bool, String, StringList or
        /// DateTime) sets how that property is read. DoExecute enumerates this property twice, once
        /// for FilterBuilder and once for PsObjectPublisher, and each enumeration reruns the getter
        /// body.
        /// </summary>
        private static IEnumerable<OutputBinding> OutputBindings
        {
            get
            {
                yield return BindOutput.BoolProperty("IsManaged").To("Is Managed");
                yield return BindOutput.StringProperty("HealthState").To("Health State");
                yield return BindOutput.DateTimeProperty("StateLastModified").To("State Last Modified");
                yield return BindOutput.BoolProperty("IsAvailable").To("Is Available");
                yield return BindOutput.DateTimeProperty("AvailabilityLastModified").To("Availability Last Modified");
                yield return BindOutput.BoolProperty("InMaintenanceMode").To("In Maintenance Mode");
                yield return BindOutput.DateTimeProperty("MaintenanceModeLastModified").To("Maintenance Mode Last Modified");
                yield return BindOutput.StringListProperty("MonitoringClassIds").To("Monitoring Class Ids");
                yield return BindOutput.StringProperty("LeastDerivedNonAbstractMonitoringClassId").To("Least Derived Non Abstract Monitoring Class Id");
                yield return BindOutput.StringProperty("ManagementGroup").To("Management Group");
                yield return BindOutput.StringProperty("Name").To("Name");
                yield return BindOutput.StringProperty("Path").To("Path");
                yield return BindOutput.StringProperty("DisplayName").To("Display Name");
                yield return BindOutput.StringProperty("FullName").To("FullName");
                yield return BindOutput.StringListProperty("ManagementPackClassIds").To("Management Pack Class Ids");
                yield return BindOutput.StringProperty("LeastDerivedNonAbstractManagementPackClassId").To("Least Derived Non Abstract Management Pack Class Id");
                yield return BindOutput.DateTimeProperty("TimeAdded").To("Time Added");
                yield return BindOutput.StringProperty("LastModifiedBy").To("Last Modified By");
                yield return BindOutput.DateTimeProperty("LastModified").To("Last Modified");
                yield return BindOutput.BoolProperty("IsNew").To("Is New");
                yield return BindOutput.BoolProperty("HasChanges").To("Has Changes");
                yield return BindOutput.StringProperty("Id").To("Id");
                yield return BindOutput.StringProperty("ManagementGroupId").To("Management Group Id");
                yield return BindOutput.BoolProperty("GroupsAsDifferentType").To("Groups As Different Type");
                yield return BindOutput.StringProperty("ViewName").To("View Name");
                yield return BindOutput.StringProperty("ObjectMode").To("Object Mode");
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
            // The filter that FilterBuilder builds from OutputBindings and ctx.ActivityFilters is
            // attached to the request before the gateway runs it. The returned objects are then
            // handed to a publisher together with the same bindings, which map their properties to
            // the outputs. The item count is published under the name set here.
            return new PsObjectPublisher(psObjects, OutputBindings)
            {
                ItemCountPublishName = "Class Instance Count"
            };
        }

        /// <summary>
        /// This method is static and reads only the input context. It returns a request without a
        /// filter, and DoExecute adds the filter afterwards through WithFilter.
        /// </summary>
        private static PsRequest BuildPsRequest(IInputContext ctx)
        {
            // The cmdlet name passed to the builder selects the PowerShell command that the
            // gateway runs.
            var rb = new PsRequestBuilder("Get-SCOMClassInstance");
            // BindInputs has to run before Build so that the parameters from InputBindings are
            // part of the request that Build produces.
            rb.BindInputs(InputBindings, ctx);

            return rb.Build();
        }

        /// <summary>
        /// This override adds no checks of its own. Both designed inputs are optional, so no
        /// combination of them is rejected here.
        /// </summary>
        protected override void Validate(IExecuteContext ctx)
        {
            
        }
    }
}
