using System;
using System.Collections.Generic;

namespace Evmeto.IntegrationPack.BMC.AtriumCMDB.Interface
{
    /// <summary>
    /// An open connection to the CMDB: its classes, datasets, attributes and the instances of a
    /// class in a dataset.
    /// </summary>
    public interface IAtriumClient : IDisposable
    {
        IEnumerable<ClassInfo> GetClassList();
        IEnumerable<InstanceInfo> GetDatasetList();
        IEnumerable<AttributeInfo> GetAttributeList(ClassInfo classInfo);
        IEnumerable<InstanceInfo> GetInstanceList(GetInstanceRequest request);
        string CreateInstance(CreateInstanceRequest request);
        void UpdateInstance(UpdateInstanceRequest request);
        void DeleteInstance(DeleteInstanceRequest request);
    }

    /// <summary>
    /// Thrown for AR System errors, with the original as the inner exception, and for unknown
    /// attributes or instances.
    /// </summary>
    public class AtriumClientException : Exception
    {
        public AtriumClientException(string message, Exception innerException) : base(message, innerException)
        {
        }
    }

    public class ClassInfo
    {
        public ClassInfo(string namespaceName, string className)
        {
            NamespaceName = namespaceName;
            ClassName = className;
        }

        public string NamespaceName { get; private set; }
        public string ClassName { get; private set; }
    }

    public class GetInstanceRequest
    {
        public string Namespace { get; set; }
        public string ClassId { get; set; }
        /// <summary>
        /// When this is empty, instances from every dataset are returned.
        /// </summary>
        public string DatasetId { get; set; }
        /// <summary>
        /// This is inserted as given, in parentheses, after the dataset clause.
        /// </summary>
        public string Qualifier { get; set; }
        /// <summary>
        /// An attribute name or id; when empty, results are sorted by field 1.
        /// </summary>
        public string SortBy { get; set; }
        public bool Ascending { get; set; }
        public uint FirstRetrieve { get; set; }
        public uint MaxRetrieve { get; set; }
    }

    public class CreateInstanceRequest
    {
        public CreateInstanceRequest()
        {
            AttributeValues = new List<AttributeValue>();
        }

        public string Namespace { get; set; }
        public string ClassId { get; set; }
        public string DatasetId { get; set; }
        public List<AttributeValue> AttributeValues { get; private set; }

        public CreateInstanceRequest WithNamespace(string value)
        {
            Namespace = value;
            return this;
        }

        public CreateInstanceRequest WithClass(string value)
        {
            ClassId = value;
            return this;
        }

        public CreateInstanceRequest WithDataset(string value)
        {
            DatasetId = value;
            return this;
        }

        /// <summary>
        /// Appends, so repeated calls add to the list rather than replace it.
        /// </summary>
        public CreateInstanceRequest WithAttributes(IEnumerable<AttributeValue> values)
        {
            AttributeValues.AddRange(values);
            return this;
        }
    }

    public class UpdateInstanceRequest : CreateInstanceRequest
    {
        /// <summary>
        /// Finds the entry to change, within DatasetId when one is given.
        /// </summary>
        public string InstanceId { get; set; }
    }

    public class DeleteInstanceRequest
    {
        public string Namespace { get; set; }
        public string ClassId { get; set; }
        public string DatasetId { get; set; }
        public string InstanceId { get; set; }
    }
}
