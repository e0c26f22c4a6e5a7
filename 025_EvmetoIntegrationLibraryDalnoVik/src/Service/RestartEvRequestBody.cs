/*
 * Wraps one dictionary under the property restarted, the key a member-name serializer would emit.
 */
using System.Collections.Generic;

namespace Evmeto.IntegrationLibrary.DalnoVik.Service
{
    internal class RestartEvRequestBody
    {
        public RestartEvRequestBody(IDictionary<string, object> data)
        {
            restarted = data;
        }

        public IDictionary<string, object> restarted { get; }
    }
}
