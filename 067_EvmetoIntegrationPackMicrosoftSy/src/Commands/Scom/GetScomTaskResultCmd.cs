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
    /// Gets Operations Manager task results.
    /// <para>
    /// UP-56
    /// </para>
    /// </summary>
    public class GetScomTaskResultCmd : ActivityCommand
    {
        /// <summary>
        /// Gets the activity design
        /// </summary>
        protected override void DoDesign(IDesignContext ctx)
        {
            // The single optional input is named "Id". The same name is used by the input binding
            // and by a filterable output further down.
            ctx.DesignInput("Id").AsString().NotRequired();

            // The count has no binding. DoExecute publishes it through ItemCountPublishName, whose
            // string must match "Task Result Count" exactly.
            ctx.DesignOutput("Task Result Count").AsNumber();
            // Identifiers such as Task Id and Batch Id are strings offering all eight string
            // relations. The Relation flags are OR-ed into one value.
            ctx.DesignOutput("Task Id").AsString().WithFilter(Relation.EqualTo | Relation.NotEqualTo | Relation.Contains | Relation.DoesNotContain | Relation.StartsWith | Relation.EndsWith | Relation.Matches | Relation.DoesNotMatch);
            ctx.DesignOutput("Batch Id").AsString().WithFilter(Relation.EqualTo | Relation.NotEqualTo | Relation.Contains | Relation.DoesNotContain | Relation.StartsWith | Relation.EndsWith | Relation.Matches | Relation.DoesNotMatch);
            ctx.DesignOutput("Submitted By").AsString().WithFilter(Relation.EqualTo | Relation.NotEqualTo | Relation.Contains | Relation.DoesNotContain | Relation.StartsWith | Relation.EndsWith | Relation.Matches | Relation.DoesNotMatch);
            ctx.DesignOutput("Running As").AsString().WithFilter(Relation.EqualTo | Relation.NotEqualTo | Relation.Contains | Relation.DoesNotContain | Relation.StartsWith | Relation.EndsWith | Relation.Matches | Relation.DoesNotMatch);
            ctx.DesignOutput("Target Object Id").AsString().WithFilter(Relation.EqualTo | Relation.NotEqualTo | Relation.Contains | Relation.DoesNotContain | Relation.StartsWith | Relation.EndsWith | Relation.Matches | Relation.DoesNotMatch);
            ctx.DesignOutput("Target Class Id").AsString().WithFilter(Relation.EqualTo | Relation.NotEqualTo | Relation.Contains | Relation.DoesNotContain | Relation.StartsWith | Relation.EndsWith | Relation.Matches | Relation.DoesNotMatch);
            ctx.DesignOutput("Location Id").AsString().WithFilter(Relation.EqualTo | Relation.NotEqualTo | Relation.Contains | Relation.DoesNotContain | Relation.StartsWith | Relation.EndsWith | Relation.Matches | Relation.DoesNotMatch);
            ctx.DesignOutput("Status").AsString().WithFilter(Relation.EqualTo | Relation.NotEqualTo | Relation.Contains | Relation.DoesNotContain | Relation.StartsWith | Relation.EndsWith | Relation.Matches | Relation.DoesNotMatch);
            // Output is a string with the full string filter, and its binding reads it with
            // StringProperty.
            ctx.DesignOutput("Output").AsString().WithFilter(Relation.EqualTo | Relation.NotEqualTo | Relation.Contains | Relation.DoesNotContain | Relation.StartsWith | Relation.EndsWith | Relation.Matches | Relation.DoesNotMatch);
            // Error Code and Progress Value are number outputs. They offer EqualTo, NotEqualTo and
            // the four ordering relations, and their bindings read the properties as integers.
            ctx.DesignOutput("Error Code").AsNumber().WithFilter(Relation.EqualTo | Relation.NotEqualTo | Relation.LessThan | Relation.LessThanOrEqualTo | Relation.GreaterThan | Relation.GreaterThanOrEqualTo);
            ctx.DesignOutput("Error Message").AsString().WithFilter(Relation.EqualTo | Relation.NotEqualTo | Relation.Contains | Relation.DoesNotContain | Relation.StartsWith | Relation.EndsWith | Relation.Matches | Relation.DoesNotMatch);
            // The time stamps here and those down to Status Last Modified use the date-time filter
            // and are bound with DateTimeProperty.
            ctx.DesignOutput("Time Scheduled").AsDateTime().WithDateTimeFilter();
            ctx.DesignOutput("Time Started").AsDateTime().WithDateTimeFilter();
            ctx.DesignOutput("Time Finished").AsDateTime().WithDateTimeFilter();
            ctx.DesignOutput("Last Modified").AsDateTime().WithDateTimeFilter();
            ctx.DesignOutput("Progress Value").AsNumber().WithFilter(Relation.EqualTo | Relation.NotEqualTo | Relation.LessThan | Relation.LessThanOrEqualTo | Relation.GreaterThan | Relation.GreaterThanOrEqualTo);
            ctx.DesignOutput("Progress Message").AsString().WithFilter(Relation.EqualTo | Relation.NotEqualTo | Relation.Contains | Relation.DoesNotContain | Relation.StartsWith | Relation.EndsWith | Relation.Matches | Relation.DoesNotMatch);
            ctx.DesignOutput("Progress Data").AsString().WithFilter(Relation.EqualTo | Relation.NotEqualTo | Relation.Contains | Relation.DoesNotContain | Relation.StartsWith | Relation.EndsWith | Relation.Matches | Relation.DoesNotMatch);
            ctx.DesignOutput("Progress Last Modified").AsDateTime().WithDateTimeFilter();
            ctx.DesignOutput("Status Last Modified").AsDateTime().WithDateTimeFilter();
            ctx.DesignOutput("Id").AsString().WithFilter(Relation.EqualTo | Relation.NotEqualTo | Relation.Contains | Relation.DoesNotContain | Relation.StartsWith | Relation.EndsWith | Relation.Matches | Relation.DoesNotMatch);
            // Management Group declares no filter, while Management Group Id on the next line can
            // be filtered with any string relation.
            ctx.DesignOutput("Management Group").AsString();
            ctx.DesignOutput("Management Group Id").AsString().WithFilter(Relation.EqualTo | Relation.NotEqualTo | Relation.Contains | Relation.DoesNotContain | Relation.StartsWith | Relation.EndsWith | Relation.Matches | Relation.DoesNotMatch);
            // This output has no entry in OutputBindings and declares no filter.
            ctx.DesignOutput("PowerShell Warnings").AsString();
        }

        /// <summary>
        /// This property maps activity inputs to Get-SCOMTaskResult parameters. It yields fresh
        /// bindings on each enumeration, because the iterator body reruns every time.
        /// </summary>
        private static IEnumerable<InputBinding> InputBindings
        {
            get
            {
                yield return BindInput.StringListParameter("ComputerName").To("Computer Name");
                // The designed "Id" input is a single string, but it is bound to a string list
                // parameter.
                yield return BindInput.StringListParameter("Id").To("Id");
                // The Credential parameter is built from two inputs, the user name and the
                // password.
                yield return BindInput.CredentialParameter("Credential").To("SCOM User", "SCOM User Password");
            }
        }

        /// <summary>
        /// This property pairs each task result property with its published data name, for example
        /// "ErrorCode" to "Error Code". The BindOutput method picks how the value is read. Both
        /// FilterBuilder and PsObjectPublisher in DoExecute enumerate this property, and each
        /// enumeration reruns the getter.
        /// </summary>
        private static IEnumerable<OutputBinding> OutputBindings
        {
            get
            {
                yield return BindOutput.StringProperty("TaskId").To("Task Id");
                yield return BindOutput.StringProperty("BatchId").To("Batch Id");
                yield return BindOutput.StringProperty("SubmittedBy").To("Submitted By");
                yield return BindOutput.StringProperty("RunningAs").To("Running As");
                yield return BindOutput.StringProperty("TargetObjectId").To("Target Object Id");
                yield return BindOutput.StringProperty("TargetClassId").To("Target Class Id");
                yield return BindOutput.StringProperty("LocationId").To("Location Id");
                yield return BindOutput.StringProperty("Status").To("Status");
                yield return BindOutput.StringProperty("Output").To("Output");
                // Error Code is read as an integer, which matches its number output with
                // comparison relations.
                yield return BindOutput.IntegerProperty("ErrorCode").To("Error Code");
                yield return BindOutput.StringProperty("ErrorMessage").To("Error Message");
                yield return BindOutput.DateTimeProperty("TimeScheduled").To("Time Scheduled");
                yield return BindOutput.DateTimeProperty("TimeStarted").To("Time Started");
                yield return BindOutput.DateTimeProperty("TimeFinished").To("Time Finished");
                yield return BindOutput.DateTimeProperty("LastModified").To("Last Modified");
                // Progress Value is likewise read as an integer for its numeric output.
                yield return BindOutput.IntegerProperty("ProgressValue").To("Progress Value");
                yield return BindOutput.StringProperty("ProgressMessage").To("Progress Message");
                yield return BindOutput.StringProperty("ProgressData").To("Progress Data");
                yield return BindOutput.DateTimeProperty("ProgressLastModified").To("Progress Last Modified");
                yield return BindOutput.DateTimeProperty("StatusLastModified").To("Status Last Modified");
                yield return BindOutput.StringProperty("Id").To("Id");
                yield return BindOutput.StringProperty("ManagementGroup").To("Management Group");
                // ManagementGroupId is the last binding. Every designed output except the count
                // and PowerShell Warnings has an entry above.
                yield return BindOutput.StringProperty("ManagementGroupId").To("Management Group Id");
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
            // The filter built from OutputBindings and the activity filters is attached to the
            // request before the gateway executes it. The returned objects go to a publisher with
            // the same bindings, and the item count is published as "Task Result Count".
            return new PsObjectPublisher(psObjects, OutputBindings)
            {
                ItemCountPublishName = "Task Result Count"
            };
        }

        /// <summary>
        /// This method builds a request without a filter. DoExecute attaches the filter later
        /// through WithFilter.
        /// </summary>
        private static PsRequest BuildPsRequest(IInputContext ctx)
        {
            // The PowerShell command that the gateway runs is named by this builder argument.
            var rb = new PsRequestBuilder("Get-SCOMTaskResult");
            // Input parameters are bound from ctx before Build, so they are part of the request
            // that Build returns.
            rb.BindInputs(InputBindings, ctx);

            return rb.Build();
        }

        /// <summary>
        /// This override adds no checks before execution, so an empty Id is not rejected here.
        /// </summary>
        protected override void Validate(IExecuteContext ctx)
        {
            
        }
    }
}
