// Stand-in for the Integration Module designer's command line: finds the module's DiscoveryGateway and
// designs or finalizes one activity with the properties, parameters and filters given.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using Evmeto.IntegrationModule.Discovery;
using PowerShell.Host.Design;

namespace PowerShell.Host
{
    public static class Designer
    {
        public static IDiscoveryGateway Gateway(Assembly module) =>
            (IDiscoveryGateway)Activator.CreateInstance(
                module.GetTypes().FirstOrDefault(t => !t.IsAbstract && typeof(IDiscoveryGateway).IsAssignableFrom(t))
                ?? throw new ArgumentException("The module has no DiscoveryGateway."), true);

        /// <summary>Property=Value design properties, --changed Property, and for finalize --set Parameter=Value and --filter "Id|Operator|Value".</summary>
        public static IEnumerable<string> Run(string verb, Assembly module, string activity, List<string> args)
        {
            var properties = new Dictionary<string, object>(StringComparer.OrdinalIgnoreCase);
            var parameters = new Dictionary<string, object>(StringComparer.OrdinalIgnoreCase);
            var filters = new List<FilterValue>();
            string changed = null;
            for (var i = 0; i < args.Count; i++)
            {
                if (args[i] == "--changed") changed = args[++i];
                else if (args[i] == "--set") parameters[args[++i].Split('=')[0]] = args[i].Substring(args[i].IndexOf('=') + 1);
                else if (args[i] == "--filter")
                {
                    var parts = args[++i].Split(new[] { '|' }, 3);
                    filters.Add(new FilterValue(parts[0], parts[1], parts[2]));
                }
                else properties[args[i].Split('=')[0]] = args[i].Substring(args[i].IndexOf('=') + 1);
            }
            return verb == "design"
                ? DesignerHost.Design(Gateway(module), activity, properties, changed).Lines()
                : DesignerHost.Finalize(Gateway(module), activity, properties, parameters, filters).Lines();
        }
    }
}
