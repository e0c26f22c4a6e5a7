/*
 * Wraps one dictionary under the property end_action, the key a member-name serializer would emit.
 */
using System.Collections.Generic;

namespace Evmeto.IntegrationLibrary.DalnoVik.Service
{
    internal class EndEvActionBody
    {
        public EndEvActionBody(IDictionary<string, object> data)
        {
            end_action = data;
        }

        public IDictionary<string, object> end_action { get; }
    }
}
