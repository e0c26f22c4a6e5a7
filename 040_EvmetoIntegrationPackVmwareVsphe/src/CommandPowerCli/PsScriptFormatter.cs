/*
 * Builds PowerShell script text by placing a CmdletBinding param block in front of a script body;
 * each parameter definition becomes a "[Type] $Name" entry, and the entries are comma-separated.
 */
using System.Collections.Generic;
using System.Globalization;
using System.Text;
using Evmeto.IntegrationPack.Vmware.Vsphere.Config;

namespace Evmeto.IntegrationPack.Vmware.Vsphere.CommandPowerCli
{
    public class PsScriptFormatter
    {
        public static string FormatScript(ScriptConfig scriptConfig, string script)
        {
            var parameters = ScriptConfigParameters(scriptConfig);
            return FormatScript(parameters, script);
        }

        /// <summary>
        /// For example, parameters "[System.String] $Server" with body "Get-VM" yield five lines:
        /// [CmdletBinding()], param(, [System.String] $Server, ) and Get-VM.
        /// </summary>
        public static string FormatScript(string parameters, string script)
        {
            var sb = new StringBuilder();
            sb.AppendLine("[CmdletBinding()]");
            sb.AppendLine("param(");
            sb.AppendLine(parameters);
            sb.AppendLine(")");
            sb.AppendLine(script);

            return sb.ToString();
        }

        private static string ScriptConfigParameters(ScriptConfig scriptConfig)
        {
            return FormatParameters(scriptConfig?.Parameters);
        }

        public static string FormatParameters(IEnumerable<Parameter> parameters)
        {
            if (parameters == null)
            {
                // A null list yields an empty param() block, so the script still runs with no
                // parameters declared.
                return string.Empty;
            }

            var sb = new StringBuilder();
            foreach (var param in parameters)
            {
                // The separator goes before every entry except the first.
                if (sb.Length > 0)
                {
                    sb.Append(", ");
                }

                sb.Append(FormatParameter(param));
            }

            return sb.ToString();
        }

        private static string FormatParameter(Parameter param)
        {
            // Invariant culture is used, and DataType is written exactly as stored, e.g.
            // System.Int32.
            return string.Format(CultureInfo.InvariantCulture, "[{0}] ${1}", param.DataType, param.Name);
        }
    }
}
