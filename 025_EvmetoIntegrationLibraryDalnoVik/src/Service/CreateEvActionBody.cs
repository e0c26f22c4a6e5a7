/*
 * Wraps one dictionary under the property action, the key a member-name serializer would emit.
 */
using System.Collections.Generic;

namespace Evmeto.IntegrationLibrary.DalnoVik.Service
{
    internal class CreateEvActionBody
    {
        public CreateEvActionBody(IDictionary<string, object> data)
        {
            action = data;
        }

        public IDictionary<string, object> action { get; }
    }
}
