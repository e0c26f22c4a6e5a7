/*
 * Declares the schema source: the list of objects, and the full description of one object by its
 * type name.
 */
using System.Collections.Generic;
using Evmeto.IntegrationLibrary.Salesforce.Service.Schema.SObject;

namespace Evmeto.IntegrationLibrary.Salesforce.Storage
{
    public interface ISchemaProvider
    {
        ICollection<ObjectInfo> GetObjects();

        ObjectInfo GetObjectDetails(string objectType);
    }
}
