/*
 * Puts one dictionary into a new one-element list under requests, so a single request is sent in
 * list form.
 */
using System.Collections.Generic;

namespace Evmeto.IntegrationLibrary.DalnoVik.Service
{
    internal class CreateEvRequestBody
    {
        public CreateEvRequestBody(IDictionary<string, object> body)
        {
            requests = new List<IDictionary<string, object>> { body};
        }

        public IList<IDictionary<string, object>> requests { get; }
    }
}
