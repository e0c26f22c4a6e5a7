using System;
using System.Linq;
using System.Management.Automation;
using System.Reflection;
using Evmeto.IntegrationModule.Discovery;

namespace Evmeto.Atlassian.Jira.Discovery
{
    /// <summary>
    /// Base of the designers and finalizers: finds the cmdlet that an activity name (Verb-Noun) stands for.
    /// </summary>
    public abstract class DiscoverableBase
    {
        /// <summary>
        /// Searches the public cmdlets of this module; names are compared case-sensitively.
        /// </summary>
        protected static Type GetCommandType(string activityName)
        {
            return typeof(DiscoverableBase).Assembly.GetExportedTypes()
                       .Where(typeof(PSCmdlet).IsAssignableFrom)
                       .FirstOrDefault(type =>
                       {
                           var cmdlet = type.GetCustomAttribute<CmdletAttribute>();
                           return cmdlet != null && string.Equals(activityName, cmdlet.VerbName + "-" + cmdlet.NounName, StringComparison.Ordinal);
                       })
                   ?? throw new DiscoveryException($"Could not resolve activity {activityName}.");
        }
    }
}
