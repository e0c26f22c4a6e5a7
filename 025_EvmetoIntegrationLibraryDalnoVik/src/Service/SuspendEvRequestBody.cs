/*
 * Wraps one dictionary under the property suspended, the key a member-name serializer would emit.
 */
using System.Collections.Generic;

namespace Evmeto.IntegrationLibrary.DalnoVik.Service
{
    internal class SuspendEvRequestBody
    {
        public SuspendEvRequestBody(IDictionary<string, object> data)
        {
            suspended = data;
        }

        public IDictionary<string, object> suspended { get; }
    }
}
