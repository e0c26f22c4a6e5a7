/*
 * Holds a list of document dictionaries under the lowercase property documents, which a
 * member-name serializer emits as the key.
 */
using System.Collections.Generic;

namespace Evmeto.IntegrationLibrary.DalnoVik.Service
{
    internal class AddEvRequestDocumentsBody
    {
        public AddEvRequestDocumentsBody(IList<IDictionary<string, object>> documentList)
        {
            documents = documentList;
        }

        public IList<IDictionary<string, object>> documents { get; }
    }
}
