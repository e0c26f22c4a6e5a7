/*
 * Wraps one dictionary under the property closed, the key a member-name serializer would emit.
 */
using System.Collections.Generic;

namespace Evmeto.IntegrationLibrary.DalnoVik.Service
{
    internal class CloseEvRequestBody
    {
        public CloseEvRequestBody(IDictionary<string, object> data)
        {
            closed = data;
        }

        public IDictionary<string, object> closed { get; }
    }
}
