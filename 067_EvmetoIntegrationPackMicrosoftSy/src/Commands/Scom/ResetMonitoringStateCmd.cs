/*
 * Resets the health state of an Operations Manager monitoring object for one monitor by generating
 * and running a PowerShell script rather than a single cmdlet request. BuildScript reads the
 * connection and ID inputs and escapes each into a single-quoted PowerShell literal. It joins them
 * with fixed text that builds a credential, opens a management group connection, looks up the
 * monitor, class and object by ID, and calls ResetMonitoringState. DoExecute runs the script
 * through the gateway and publishes the returned objects with OutputBindings. Validate requires
 * all six inputs BuildScript reads.
 */
using Evmeto.Common.PowerShellFramework.Bind;
using Evmeto.Common.PowerShellFramework.Context;
using Evmeto.Common.PowerShellFramework.PsGateway;
using Evmeto.IntegrationPack.Microsoft.SystemCenter.Domain;
using System.Collections.Generic;
using System.Globalization;

namespace Evmeto.IntegrationPack.Microsoft.SystemCenter.Commands.Scom
{
    public class ResetMonitoringStateCmd : ActivityCommand
    {
        protected override void DoDesign(IDesignContext ctx)
        {
            ctx.DesignInput("Monitoring Rule Id").AsString();
            ctx.DesignInput("Monitoring Class Id").AsString();
            ctx.DesignInput("Monitoring Object Id").AsString();

            // These task-result outputs mirror OutputBindings one to one. Error Code and Progress
            // Value are numbers and are bound with IntegerProperty.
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
            ctx.DesignOutput("Management Group").AsString();
            ctx.DesignOutput("Management Group Id").AsString();
            ctx.DesignOutput("PowerShell Warnings").AsString();
        }


        /// <summary>
        /// Maps properties of the objects the script returns to the output labels declared in
        /// DoDesign.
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
                yield return BindOutput.StringProperty("ManagementGroup").To("Management Group");
                yield return BindOutput.StringProperty("ManagementGroupId").To("Management Group Id");
            }
        }


        protected override IPsObjectPublisher DoExecute(IExecuteContext ctx)
        {
            // ExecuteScript runs the whole generated text, whose commands pass values to each
            // other through PowerShell variables.
            string script = BuildScript(ctx);

            return new PsObjectPublisher(ctx.PsGateway.ExecuteScript(script), OutputBindings);
        }

        static string BuildScript(IInputContext ctx)
        {
            // Computer Name and the SCOM user and password are read by label just like the three
            // IDs. Validate requires all six.
            string computerName = ctx.GetInputValue("Computer Name").AsString();
            string username = ctx.GetInputValue("SCOM User").AsString();
            string pwText = ctx.GetInputValue("SCOM User Password").AsString();
            string monitoringRuleId = ctx.GetInputValue("Monitoring Rule Id").AsString();
            string monitoringClassId = ctx.GetInputValue("Monitoring Class Id").AsString();
            string monitoringObjectId = ctx.GetInputValue("Monitoring Object Id").AsString();

            // Each value is placed between single quotes after EscapeQuotes, so an embedded quote
            // is doubled and stays part of the literal. For example, a user name of O'Neil becomes
            // $userName = 'O''Neil';. A null value is formatted as nothing, giving ''.
            // InvariantCulture keeps the formatting independent of the machine culture.
            string initVariableScript = string.Format(CultureInfo.InvariantCulture, @"
                $computer = '{0}';
                $userName = '{1}';
                $pwStr = '{2}';", 
                EscapeQuotes(computerName), 
                EscapeQuotes(username), 
                EscapeQuotes(pwText));

            string ruleScript = string.Format(CultureInfo.InvariantCulture, @"
                $MonitorID = '{0}';
                $TargetClassID = '{1}';
                $ObjectID = '{2}';", 
                EscapeQuotes(monitoringRuleId), 
                EscapeQuotes(monitoringClassId), 
                EscapeQuotes(monitoringObjectId));

            // Order matters here. The connection variables must be set before
            // ConvertTo-SecureString and New-Object read them, and the credential must exist
            // before the connection opens. The ID variables from ruleScript are spliced in after
            // the connection and before the lookups that use them. Each lookup keeps objects whose
            // id equals the given ID. The object lookup is limited to the matched class, and
            // ResetMonitoringState is called on every object that passes, with the matched monitor
            // as its argument.
            string resetScript = initVariableScript + @"
                $pw = ConvertTo-SecureString $pwStr -AsPlainText -Force;
                $cred = New-Object System.Management.Automation.PSCredential($userName, $pw);
                $connection = New-SCOMManagementGroupConnection -ComputerName $computer -Credential $cred -PassThru;" + ruleScript + @"
                $monitor = Get-SCOMMonitor| where {$_.id -eq $MonitorID} 
                $monitoringclass = Get-SCOMClass | where {$_.id -eq $TargetClassID} 
                $monitoringobject = Get-SCOMMonitoringobject -class $monitoringclass | where {$_.id -eq $ObjectID}
                $monitoringobject | foreach{$_.ResetMonitoringState($monitor)}";

            return resetScript;
        }

        /// <summary>
        /// Doubles the ASCII apostrophe and the four typographic single quotes (U+2018, U+2019,
        /// U+201A, U+201B), which PowerShell also accepts as single-quote characters. As a result,
        /// none of them ends the literal early. Null stays null.
        /// </summary>
        static string EscapeQuotes(string value)
        {
            if (value == null)
                return null;

            return value.Replace("'", "''").Replace("\u2018", "\u2018\u2018").Replace("\u2019", "\u2019\u2019")
                        .Replace("\u201A", "\u201A\u201A").Replace("\u201B", "\u201B\u201B");
        }


        /// <summary>
        /// Checks every input BuildScript reads, in the same order it reads them.
        /// </summary>
        protected override void Validate(IExecuteContext ctx)
        {
            ValidateRequiredInput("Computer Name", ctx);
            ValidateRequiredInput("SCOM User", ctx);
            ValidateRequiredInput("SCOM User Password", ctx);
            ValidateRequiredInput("Monitoring Rule Id", ctx);
            ValidateRequiredInput("Monitoring Class Id", ctx);
            ValidateRequiredInput("Monitoring Object Id", ctx);
        }
    }
}
