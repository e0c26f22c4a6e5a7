/*
 * Installs a SCOM agent on a host by composing PowerShell script text and running it through the
 * gateway. Validate requires the connection inputs and the host name. BuildScript reads every
 * input, embeds each as a single-quoted PowerShell literal after EscapeSingleQuoted doubles its
 * quote characters, and adds an account block only when both its user and its password are given.
 * The composed script builds the connection credential, looks up a management server, throws if
 * none is found, and calls Install-SCOMAgent with the first server returned. OutputBindings is
 * empty, so the publisher has no object properties to publish.
 */
using System.Collections.Generic;
using System.Globalization;
using Evmeto.Common.PowerShellFramework.Context;
using Evmeto.Common.PowerShellFramework.Bind;
using Evmeto.Common.PowerShellFramework.PsGateway;
using Evmeto.IntegrationPack.Microsoft.SystemCenter.Domain;
using Microsoft.SystemCenter.Orchestrator.Integration;

namespace Evmeto.IntegrationPack.Microsoft.SystemCenter.Commands.Scom
{
    public class InstallAgentCmd : ActivityCommand
    {
        /// <summary>
        /// Dns Host Name is the only input declared here without NotRequired; both password inputs
        /// are password-protected.
        /// </summary>
        protected override void DoDesign(IDesignContext ctx)
        {
            ctx.DesignInput("Dns Host Name").AsString();
            ctx.DesignInput("Action Account User").AsString().NotRequired();
            ctx.DesignInput("Action Account Password").AsString().NotRequired().PasswordProtect();
            ctx.DesignInput("Agent Action Account User").AsString().NotRequired();
            ctx.DesignInput("Agent Action Account Password").AsString().NotRequired().PasswordProtect();
            ctx.DesignInput("Primary Management Server Name").AsString().NotRequired();

            ctx.DesignOutput("PowerShell Warnings").AsString();
        }
        
        private static IEnumerable<OutputBinding> OutputBindings
        {
            get
            {
                // Yields nothing, so the installer's result objects publish no properties.
                yield break;
            }
        }

        /// <summary>
        /// Unlike request-based commands, this passes a whole script block, which is why the inputs
        /// must be embedded as escaped literals.
        /// </summary>
        protected override IPsObjectPublisher DoExecute(IExecuteContext ctx)
        {
            string scriptBlock = BuildScript(ctx);
            return new PsObjectPublisher(ctx.PsGateway.ExecuteScript(scriptBlock), OutputBindings);
        }

        private static string BuildScript(IInputContext ctx)
        {
            string computerName = ctx.GetInputValue("Computer Name").AsString();
            string userName = ctx.GetInputValue("SCOM User").AsString();
            string pwStr = ctx.GetInputValue("SCOM User Password").AsString();

            string dnsHostName = ctx.GetInputValue("Dns Host Name").AsString();
            string actionAccUser = ctx.GetInputValue("Action Account User").AsString();
            string actionAccPw = ctx.GetInputValue("Action Account Password").AsString();

            string agentActionAccUser = ctx.GetInputValue("Agent Action Account User").AsString();
            string agentActionAccPw = ctx.GetInputValue("Agent Action Account Password").AsString();

            string primaryMgmtServerName = ctx.GetInputValue("Primary Management Server Name").AsString();


            // Every value sits inside single quotes, where PowerShell does not expand $ or
            // backticks, so a password such as "a$b" stays literal; escaping keeps a quote inside
            // a value, e.g. O'Neil becomes 'O''Neil'.
            string createCredString = string.Format(CultureInfo.InvariantCulture,
                                                    @"
                $computer = '{0}';
                $userName = '{1}';
                $pwStr = '{2}';
                $dnsHostName = '{3}';
                $primaryMgmtServerName = '{4}';", EscapeSingleQuoted(computerName), EscapeSingleQuoted(userName), EscapeSingleQuoted(pwStr), EscapeSingleQuoted(dnsHostName), EscapeSingleQuoted(primaryMgmtServerName));

            string installAccString = string.Empty;
            // Both user and password must be non-empty; supplying only one of them drops the whole
            // account block, and the install runs without that account.
            if (!string.IsNullOrEmpty(actionAccUser) && !string.IsNullOrEmpty(actionAccPw))
            {
                installAccString = string.Format(CultureInfo.InvariantCulture,
                                                @"
                    $InstallAccountName = '{0}';
                    $InstallAccountPwStr = '{1}'
                    $InstallAccountPw = ConvertTo-SecureString $InstallAccountPwStr -AsPlainText -Force;
                    $InstallAccount = New-Object System.Management.Automation.PSCredential($InstallAccountName, $InstallAccountPw);",
                EscapeSingleQuoted(actionAccUser), EscapeSingleQuoted(actionAccPw));
            }

            string agentAccountString = string.Empty;
            if (!string.IsNullOrEmpty(agentActionAccUser) && !string.IsNullOrEmpty(agentActionAccPw))
            {
                agentAccountString = string.Format(CultureInfo.InvariantCulture,
                                                    @"
                    $AgentAccountUserName = '{0}';
                    $AgentAccountPwStr = '{1}'
                    $AgentAccountPw = ConvertTo-SecureString $AgentAccountPwStr -AsPlainText -Force;
                    $AgentAccount = New-Object System.Management.Automation.PSCredential($AgentAccountUserName, $AgentAccountPw);",
                EscapeSingleQuoted(agentActionAccUser), EscapeSingleQuoted(agentActionAccPw));
            }

            // $cred is defined in the text that the return statement places before this line, so
            // the lookup can use it.
            string mgmntServerCommand = @"
                    $PrimaryMgmtServer = Get-SCOMManagementServer -ComputerName $computer -Credential $cred";

            // Without a name, the command returns every management server it finds, and the
            // install later takes the first one through [0].
            if (!string.IsNullOrEmpty(primaryMgmtServerName))
            {
                mgmntServerCommand += " -Name $primaryMgmtServerName";
            }

            // The throw stops the script when the lookup returns nothing, before Install-SCOMAgent
            // is reached.
            mgmntServerCommand += @"
                    if (!$PrimaryMgmtServer)  {  throw 'Error finding SCOM Management Server ' + $primaryMgmtServerName;  }";


            // The four branches cover each combination of the two optional account blocks, so each
            // -ActionAccount or -AgentActionAccount switch appears only when its variable was
            // defined above.
            string installScommand = string.Empty;

            if (!string.IsNullOrEmpty(installAccString) && !string.IsNullOrEmpty(agentAccountString))
            {
                // {0} and {1} are replaced by the account blocks, so the credential variables are
                // assigned just before the install call that uses them.
                installScommand = @"
                    {0}
                    {1}
                    Install-SCOMAgent -DNSHostName $dnsHostName -PrimaryManagementServer $PrimaryMgmtServer[0] -ActionAccount $InstallAccount -AgentActionAccount $AgentAccount;";
                // The arguments are already-built strings, so the format step only splices them
                // in; braces inside them are not read as placeholders.
                installScommand = string.Format(installScommand, installAccString, agentAccountString);
            }
            else if (!string.IsNullOrEmpty(installAccString) && string.IsNullOrEmpty(agentAccountString))
            {
                installScommand = @"
                    {0}
                    Install-SCOMAgent -DNSHostName $dnsHostName -PrimaryManagementServer $PrimaryMgmtServer[0] -ActionAccount $InstallAccount";
                installScommand = string.Format(installScommand, installAccString);
            }
            else if (string.IsNullOrEmpty(installAccString) && !string.IsNullOrEmpty(agentAccountString))
            {
                installScommand = @"
                    {0}
                    Install-SCOMAgent -DNSHostName $dnsHostName -PrimaryManagementServer $PrimaryMgmtServer[0] -AgentActionAccount $AgentAccount";
                installScommand = string.Format(installScommand, agentAccountString);
            }
            else
            {
                // With neither account given, the agent is installed using only the host name and
                // the server found.
                installScommand = @"
                    Install-SCOMAgent -DNSHostName $dnsHostName -PrimaryManagementServer $PrimaryMgmtServer[0]";
            }

            // The script's order matters: variable assignments, then the connection credential,
            // then the server lookup, then the install that depends on both.
            return createCredString + @"
                $pw = ConvertTo-SecureString $pwStr -AsPlainText -Force;
                $cred = New-Object System.Management.Automation.PSCredential($userName, $pw);" + mgmntServerCommand + installScommand ;
        }

        /// <summary>
        /// PowerShell also treats the curly single quotes U+2018 to U+201B as single-quote
        /// delimiters, so each is doubled like the ASCII quote; for example it's becomes it''s.
        /// Null or empty input comes back unchanged.
        /// </summary>
        private static string EscapeSingleQuoted(string value)
        {
            if (string.IsNullOrEmpty(value))
            {
                return value;
            }

            return value.Replace("'", "''")
                        .Replace("\u2018", "\u2018\u2018")
                        .Replace("\u2019", "\u2019\u2019")
                        .Replace("\u201A", "\u201A\u201A")
                        .Replace("\u201B", "\u201B\u201B");
        }

        /// <summary>
        /// Checks the three connection inputs and the host name; the account inputs and the server
        /// name remain optional.
        /// </summary>
        protected override void Validate(IExecuteContext ctx)
        {
            ValidateRequiredInput("Computer Name", ctx);
            ValidateRequiredInput("SCOM User", ctx);
            ValidateRequiredInput("SCOM User Password", ctx);
            ValidateRequiredInput("Dns Host Name", ctx);
        }
    }
}
