using System.Collections.Generic;
using System.IO;
using System.Web.Script.Serialization;
using Evmeto.IntegrationLibrary.Salesforce.Service.Schema.SObject;

namespace Evmeto.IntegrationLibrary.Salesforce.Storage
{
    /// <summary>
    /// IStorage on disk: one JSON file for the object list, one for each object's describe and one
    /// for each reference pick-list, under StorageConfig.OrgDirectory. A missing file loads as null.
    /// </summary>
    public class FileStorage : IStorage
    {
        private const string ObjectListFile = "objects.json";
        private readonly StorageConfig _config;
        /// <summary>
        /// The serializer's default length limit is far smaller than int.MaxValue, so a large
        /// object list, describe or record set would fail to serialize or load without this
        /// setting.
        /// </summary>
        private readonly JavaScriptSerializer _serializer = new JavaScriptSerializer { MaxJsonLength = int.MaxValue };

        public FileStorage(StorageConfig config)
        {
            _config = config;
        }

        public ICollection<ObjectInfo> LoadObjectList() => Load<List<ObjectInfo>>(ObjectListFile);

        public void SaveObjectList(ICollection<ObjectInfo> objList) => Save(ObjectListFile, objList);

        public ObjectInfo LoadObject(string objectType) => Load<ObjectInfo>(Path.Combine("objects", objectType + ".json"));

        public void SaveObject(ObjectInfo obj, string objectType) => Save(Path.Combine("objects", objectType + ".json"), obj);

        public DataProvider.RecordSet LoadRefPicklistRecordset(FieldInfo sourceField, ObjectInfo sourceObj, string targetObjType, string refFromFolderName)
        {
            return Load<DataProvider.RecordSet>(RecordSetFile(sourceField, sourceObj, targetObjType, refFromFolderName));
        }

        public void SaveRefPicklistRecordset(FieldInfo sourceField, ObjectInfo sourceObj, string targetObjType, string refFromFolderName, DataProvider.RecordSet rs)
        {
            Save(RecordSetFile(sourceField, sourceObj, targetObjType, refFromFolderName), rs);
        }

        private static string RecordSetFile(FieldInfo sourceField, ObjectInfo sourceObj, string targetObjType, string refFromFolderName)
        {
            // The file sits under refFromFolderName, and its name joins the source object, source
            // field and target type. For example, "refs", Account, OwnerId and User give
            // refs/Account.OwnerId.User.json under OrgDirectory.
            return Path.Combine(refFromFolderName, sourceObj.Name + "." + sourceField.Name + "." + targetObjType + ".json");
        }

        private T Load<T>(string file) where T : class
        {
            var path = Path.Combine(_config.OrgDirectory, file);
            return File.Exists(path) ? _serializer.Deserialize<T>(File.ReadAllText(path)) : null;
        }

        private void Save(string file, object value)
        {
            var path = Path.Combine(_config.OrgDirectory, file);
            // WriteAllText does not create folders, so the first save into "objects" or a new ref
            // folder needs this. It does nothing when the folder already exists.
            Directory.CreateDirectory(Path.GetDirectoryName(path));
            // WriteAllText replaces any earlier file for the same key.
            File.WriteAllText(path, _serializer.Serialize(value));
        }
    }
}
