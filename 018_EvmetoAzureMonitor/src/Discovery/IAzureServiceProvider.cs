/*
 * Contract activity code uses to list Azure resource type names.
 */
using System.Collections.Generic;

namespace Evmeto.Azure.Monitor.Discovery
{
    public interface IAzureServiceProvider
    {
        IEnumerable<string> GetResourceTypes();
    }
}
