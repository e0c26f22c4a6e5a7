// Stand-in for the Integration Module designer host: designs or finalizes one activity through a module's
// DiscoveryGateway and returns the context that recorded what the module added.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using Evmeto.IntegrationModule.Discovery;

namespace PowerShell.Host.Design
{
    public static class DesignerHost
    {
        public static DesignContext Design(IDiscoveryGateway gateway, string activityName, IDictionary<string, object> properties,
            string changedProperty = null)
        {
            var context = new DesignContext(activityName, ToStrings(properties), changedProperty);
            gateway.DesignActivity(context);
            return context;
        }

        /// <summary>
        /// Designs the activity first, as the designer has by then, to know which parameters are dynamic;
        /// then finalizes it with the parameters and filters the user set.
        /// </summary>
        public static FinalizeContext Finalize(IDiscoveryGateway gateway, string activityName, IDictionary<string, object> properties,
            IDictionary<string, object> parameters = null, IEnumerable<FilterValue> filters = null)
        {
            var dynamic = Design(gateway, activityName, properties).Parameters
                .Where(p => p.Settings.TryGetValue("Dynamic", out var value) && Equals(value, true))
                .Select(p => p.Id);
            var context = new FinalizeContext(activityName, ToStrings(properties), parameters, filters, dynamic);
            gateway.FinalizeActivity(context);
            return context;
        }

        private static IDictionary<string, string> ToStrings(IDictionary<string, object> properties) =>
            (properties ?? new Dictionary<string, object>()).ToDictionary(p => p.Key, p => Convert.ToString(p.Value, CultureInfo.InvariantCulture),
                StringComparer.OrdinalIgnoreCase);
    }
}
