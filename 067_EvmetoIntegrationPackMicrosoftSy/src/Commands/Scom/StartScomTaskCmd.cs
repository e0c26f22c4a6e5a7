/*
 * Starts an Operations Manager task against a class instance by generating a PowerShell script and
 * running it through the gateway. DoExecute reads the connection inputs and the two IDs, then
 * escapes each into a single-quoted variable assignment. It prepends credential creation to the
 * Get-SCOMClassInstance, Get-SCOMTask and Start-SCOMTask calls and publishes the returned objects
 * through OutputBindings.
 */
using Evmeto.Common.PowerShellFramework.Bind;
using Evmeto.Common.PowerShellFramework.Context;
using Evmeto.Common.PowerShellFramework.PsGateway;
using Evmeto.IntegrationPack.Microsoft.SystemCenter.Domain;
using System.Collections.Generic;

namespace Evmeto.IntegrationPack.Microsoft.SystemCenter.Commands.Scom
{
    public class StartScomTaskCmd : ActivityCommand
    {
        protected override void DoDesign(IDesignContext ctx)
        {
            ctx.DesignInput("Instance Id").AsString();
            ctx.DesignInput("Task Id").AsString();

            // Task Id is both an input and an output. The output is filled from the TaskId
            // property of the returned objects, not copied from the input.
            ctx.DesignOutput("Task Id").AsString();
            ctx.DesignOutput("Batch Id").AsString();
            ctx.DesignOutput("Submitted By").AsString();
            ctx.DesignOutput("Running As").AsString();
            ctx.DesignOutput("Target Object Id").AsString();
            ctx.DesignOutput("Target Class Id").AsString();
            ctx.DesignOutput("Location Id").AsString();
            ctx.DesignOutput("Status").AsString();
            ctx.DesignOutput("Output").AsString();
            ctx.DesignOutput("Error Code").AsNumber();
            ctx.DesignOutput("Error Message").AsString();
            ctx.DesignOutput("Time Scheduled").AsDateTime().WithDateTimeFilter();
            ctx.DesignOutput("Time Started").AsDateTime().WithDateTimeFilter();
            ctx.DesignOutput("Time Finished").AsDateTime().WithDateTimeFilter();
            ctx.DesignOutput("Last Modified").AsDateTime().WithDateTimeFilter();
            ctx.DesignOutput("Progress Value").AsNumber();
            ctx.DesignOutput("Progress Message").AsString();
            ctx.DesignOutput("Progress Data").AsString();
            ctx.DesignOutput("Progress Last Modified").AsDateTime().WithDateTimeFilter();
            ctx.DesignOutput("Status Last Modified").AsDateTime().WithDateTimeFilter();
            ctx.DesignOutput("Id").AsString();
            ctx.DesignOutput("Management Group Id").AsString();
            ctx.DesignOutput("Management Group").AsString();
            ctx.DesignOutput("PowerShell Warnings").AsString();
        }


        /// <summary>
        /// Uses the same property-to-label mapping as the outputs in DoDesign. Error Code and
        /// Progress Value use IntegerProperty to match their number outputs.
        /// </summary>
        static IEnumerable<OutputBinding> OutputBindings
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
                yield return BindOutput.IntegerProperty("ErrorCode").To("Error Code");
                yield return BindOutput.StringProperty("ErrorMessage").To("Error Message");
                yield return BindOutput.DateTimeProperty("TimeScheduled").To("Time Scheduled");
                yield return BindOutput.DateTimeProperty("TimeStarted").To("Time Started");
                yield return BindOutput.DateTimeProperty("TimeFinished").To("Time Finished");
                yield return BindOutput.DateTimeProperty("LastModified").To("Last Modified");
                yield return BindOutput.IntegerProperty("ProgressValue").To("Progress Value");
                yield return BindOutput.StringProperty("ProgressMessage").To("Progress Message");
                yield return BindOutput.StringProperty("ProgressData").To("Progress Data");
                yield return BindOutput.DateTimeProperty("ProgressLastModified").To("Progress Last Modified");
                yield return BindOutput.DateTimeProperty("StatusLastModified").To("Status Last Modified");
                yield return BindOutput.StringProperty("Id").To("Id");
                yield return BindOutput.StringProperty("ManagementGroupId").To("Management Group Id");
                yield return BindOutput.StringProperty("ManagementGroup").To("Management Group");
            }
        }


        protected override IPsObjectPublisher DoExecute(IExecuteContext ctx)
        {
            // Connection values are read with GetInputValue and the two IDs with the context
            // indexer, each looked up by its input label.
            string computerName = ctx.GetInputValue("Computer Name").AsString();
            string username = ctx.GetInputValue("SCOM User").AsString();
            string pwText = ctx.GetInputValue("SCOM User Password").AsString();
            string instanceId = ctx["Instance Id"].AsString();
            string taskId = ctx["Task Id"].AsString();

            // Builds one line of assignments. Each value goes through EscapeQuotes and sits
            // between single quotes, so a task ID of a'b becomes $taskId = 'a''b';. A null value
            // concatenates as nothing, giving ''.
            string initVariableScript = "$computer = '" + EscapeQuotes(computerName)
                                        + "';$userName = '" + EscapeQuotes(username)
                                        + "';$pwStr = '" + EscapeQuotes(pwText)
                                        + "';$instanceId = '" + EscapeQuotes(instanceId)
                                        + "';$taskId = '" + EscapeQuotes(taskId) + "';";

            // This text uses $cred, $instanceId, $taskId and $computer, which are defined only by
            // the text prepended to it below. It must therefore stay at the end of the script.
            string taskScript = @"
                $instance = Get-SCOMClassInstance -Id $instanceId -ComputerName $computer -Credential $cred;
                $task = Get-SCOMTask -Id $taskId -ComputerName $computer -Credential $cred;
                Start-SCOMTask -Instance $instance -Task $task -TaskCredential $cred;";

            // Prepends the assignments and the credential so every variable exists before the
            // three cmdlets run. The same $cred is used for the lookups and as the task's
            // TaskCredential.
            taskScript = initVariableScript + @"
                $pw = ConvertTo-SecureString $pwStr -AsPlainText -Force; 
                $cred = New-Object System.Management.Automation.PSCredential($userName, $pw);" + taskScript;
            
            return new PsObjectPublisher(ctx.PsGateway.ExecuteScript(taskScript), OutputBindings);
        }

        /// <summary>
        /// Same helper as in the monitoring reset command. It doubles the apostrophe and the
        /// typographic single quotes that PowerShell also treats as quotes, so each value stays
        /// inside its literal. Null stays null.
        /// </summary>
        static string EscapeQuotes(string value)
        {
            if (value == null)
                return null;

            return value.Replace("'", "''").Replace("\u2018", "\u2018\u2018").Replace("\u2019", "\u2019\u2019")
                        .Replace("\u201A", "\u201A\u201A").Replace("\u201B", "\u201B\u201B");
        }


        /// <summary>
        /// Checks the two inputs that DoDesign declares.
        /// </summary>
        protected override void Validate(IExecuteContext ctx)
        {
            ValidateRequiredInput("Instance Id", ctx);
            ValidateRequiredInput("Task Id", ctx);
        }
    }
}
