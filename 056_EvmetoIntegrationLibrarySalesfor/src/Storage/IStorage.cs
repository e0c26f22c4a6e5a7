/*
 * Declares persistence for cached schema and picklist data. It stores the object list and single
 * object descriptions keyed by type. It also stores reference-picklist record sets keyed by source
 * field, source object, target type and a folder name.
 */
using System.Collections.Generic;
using Evmeto.IntegrationLibrary.Salesforce.Service.Schema.SObject;

namespace Evmeto.IntegrationLibrary.Salesforce.Storage
{
    public interface IStorage
    {
        ICollection<ObjectInfo> LoadObjectList();

        void SaveObjectList(ICollection<ObjectInfo> objList);

        ObjectInfo LoadObject(string objectType);

        void SaveObject(ObjectInfo obj, string objectType);

        DataProvider.RecordSet LoadRefPicklistRecordset(FieldInfo sourceField, ObjectInfo sourceObj, string targetObjType, string refFromFolderName);

        void SaveRefPicklistRecordset(FieldInfo sourceField, ObjectInfo sourceObj, string targetObjType, string refFromFolderName, DataProvider.RecordSet rs);
    }
}
