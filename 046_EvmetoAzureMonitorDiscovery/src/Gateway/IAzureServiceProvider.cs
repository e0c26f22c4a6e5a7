/*
 * Supplies Azure resource type names that designers use as filter values.
 */
using System.Collections.Generic;

namespace Evmeto.Azure.Monitor.Discovery.Gateway
{
    public interface IAzureServiceProvider
    {
        IEnumerable<string> GetResourceTypes();
    }
}
