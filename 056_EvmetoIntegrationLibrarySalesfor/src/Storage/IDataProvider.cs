/*
 * Declares how to obtain the picklist of records that a reference field can point at; the
 * lookup-field set is optional and defaults to null.
 */
using Evmeto.IntegrationLibrary.Salesforce.Service.Data;
using Evmeto.IntegrationLibrary.Salesforce.Service.Schema.SObject;

namespace Evmeto.IntegrationLibrary.Salesforce.Storage
{
    public interface IDataProvider
    {
        ReferencePicklist GetRefFieldPicklist(ObjectInfo sourceObj, FieldInfo sourceField, ReferencePicklist.LookupFields lookupFields = null);
    }
}
