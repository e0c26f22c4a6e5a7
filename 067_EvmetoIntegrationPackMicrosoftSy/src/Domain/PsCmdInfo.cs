using System;
using System.Collections;
using System.Globalization;
using Evmeto.Common.PowerShellFramework.PsGateway;

namespace Evmeto.IntegrationPack.Microsoft.SystemCenter.Domain
{
    /// <summary>
    /// Wraps a PowerShell command-info object to read parameter types from its parameter-set syntax
    /// strings.
    /// </summary>
    public class PsCmdInfo
    {
        private readonly IPsObject _psCmd;

        public const string ParameterSets = "ParameterSets";
        public const string CommonParameters = "<CommonParameters>";

        public PsCmdInfo(IPsObject psCmd)
        {
            if (psCmd == null)
            {
                throw new ArgumentException("Invalid cmdInfo specified.");
            }

            _psCmd = psCmd;
        }

        /// <summary>
        /// Returns the first Get-Command result whose ModuleName contains cmdModuleName as a
        /// substring, so a short module name can match several modules.
        /// </summary>
        public static IPsObject GetPsCmd(string cmdName, string paramName, string cmdModuleName, IPsGateway psGateway)
        {
            var psRequest = PsRequest
                .Create("Get-Command")
                .WithParameter("Name", cmdName)
                .WithParameter("ParameterName", new[] {paramName});

            var cmds = psGateway.Execute(psRequest);

            foreach (var psCmd in cmds.PsObjects)
            {
                var moduleName = psCmd.GetValue<string>("ModuleName");
                if (!String.IsNullOrEmpty(moduleName) && (moduleName.Contains(cmdModuleName)))
                {
                    return psCmd;
                }
            }

            // Reached when no result's ModuleName contains cmdModuleName, including when
            // Get-Command returns nothing.
            throw new CommandFailureException(string.Format(CultureInfo.InvariantCulture, "Cannot find PowerShell cmdlet '{0}' in module '{1}'", cmdName, cmdModuleName));
        }

        public static string GetParameterType(string paramName, IPsObject cmd)
        {
            PsCmdInfo cmdInfo = new PsCmdInfo(cmd);
            return cmdInfo.GetParameterType(paramName);
        }

        public string GetParameterType(string paramName)
        {
            if (String.IsNullOrEmpty(paramName))
            {
                throw new ArgumentException("Invalid paramName specified.");
            }

            var parameterSets = _psCmd.GetValue(ParameterSets) as ICollection;

            if ((parameterSets == null) || (parameterSets.Count == 0))
            {
                throw new CommandFailureException("Failed to retrieve Parameter Sets.");
            }

            // The leading dash keeps the search on parameter names; the match must end where the
            // name ends, so "-Name" does not match "-NameX", and the first parameter set containing it wins.
            string srcParam = "-" + paramName;

            // Parse the string: 
            //      Get-SCCMDevice 
            //          [[-Name] <string[]>] [-CollectionId <string>] 
            //          [-CollectionName <string>] [-ResourceId <uint32>] ...

            foreach (var parameterSet in parameterSets)
            {
                var paramSet = parameterSet as string;
                int idxStartOfParamStart = String.IsNullOrEmpty(paramSet) ? -1 : IndexOfParam(paramSet, srcParam);
                if (idxStartOfParamStart != -1)
                {
                    int idxStartOfCommonParms = paramSet.IndexOf(CommonParameters, StringComparison.InvariantCulture);
                    // The search starts one past the dash, so the name's own dash is skipped; a
                    // hyphen inside a type name would be taken as the next parameter.
                    int idxNextParamStart = paramSet.IndexOf('-', idxStartOfParamStart + 1);
                    int idxTypeStart = paramSet.IndexOf('<', idxStartOfParamStart + 1);
                    int idxTypeEnd = paramSet.IndexOf('>', idxStartOfParamStart + 1);
                    
                    if (!TypeFound(idxTypeStart, idxTypeEnd, idxNextParamStart, idxStartOfCommonParms))
                    {
                        // A parameter with no type before the next parameter, such as a switch,
                        // gives null rather than an exception.
                        return null;
                    }

                    // Returns the text between the angle brackets, e.g. "<string[]>" gives
                    // "string[]".
                    return paramSet.Substring(idxTypeStart + 1, idxTypeEnd - idxTypeStart - 1);
                }
            }

            throw new ArgumentException(string.Format(CultureInfo.InvariantCulture, "Failed to retrieve parameter type for parameter name '{0}'", paramName));
        }

        private bool TypeFound(int idxTypeStart, int idxTypeEnd, int idxNextParam, int idxCommonParms)
        {
            // Indexes:
            //                                                                   v  v  v
            //      e.g.        Get-SCCMDevice [[-Name] <string[]>] [-CollectionId <string>] ...
            //                          ^                   ^   ^
            // Sanity checking - all this needs to hold true, or we're not going to find a type. 
            // If the parameter has no type listed in the docs, the parameter type is likely void, 
            // and the param type "switch" instead:

            //  "... [-IDRangeTo \u003cUInt64\u003e] [-IncludeAssetBattery] [-IncludeAssetBIOS] [-IncludeAssetLogMemory] ..."

            if ((idxTypeStart == -1) || (idxTypeEnd == -1) || (idxTypeStart >= idxTypeEnd))
            {
                // Type not found
                return false;
            }

            // A type bracket past the next dash belongs to a later parameter, not this one.
            if ((idxNextParam != -1) && ((idxTypeStart >= idxNextParam) || (idxTypeEnd >= idxNextParam)))
            {
                // Type found after the next param
                return false;
            }

            if ((idxTypeStart == idxCommonParms) && (idxTypeEnd >= idxCommonParms))
            {
                // Type found after common params
                return false;
            }

            return true;
        }

        private static int IndexOfParam(string paramSet, string srcParam)
        {
            int idx = paramSet.IndexOf(srcParam, StringComparison.InvariantCulture);
            while (idx != -1)
            {
                int end = idx + srcParam.Length;
                if ((end >= paramSet.Length) || !(Char.IsLetterOrDigit(paramSet[end]) || (paramSet[end] == '_')))
                {
                    return idx;
                }

                idx = paramSet.IndexOf(srcParam, idx + 1, StringComparison.InvariantCulture);
            }

            return -1;
        }
    }
}
