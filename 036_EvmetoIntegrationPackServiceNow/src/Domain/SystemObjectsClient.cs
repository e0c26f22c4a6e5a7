/*
 * Pulls every record from the injected web service client with no query and maps each one to a
 * SysDbObject holding its sys_id, name and super_class values.
 */
using System.Collections.Generic;
using System.Linq;
using Evmeto.IntegrationPack.ServiceNow.Data;

namespace Evmeto.IntegrationPack.ServiceNow.Domain
{
    public class SysDbObject
    {
        public string Name { get; set; }
        public string Id { get; set; }
        /// <summary>
        /// Holds the super_class value exactly as the record returned it.
        /// </summary>
        public string Parent { get; set; }

        public override string ToString()
        {
            // Puts the id first: Id "a1" with Name "task" gives "a1 (task)".
            return $"{Id} ({Name})";
        }
    }

    public class SystemObjectsClient : ISystemObjectsClient
    {
        const string NameField = "name";
        const string SuperClassField = "super_class";

        readonly IDirectWebServiceClient _service;

        public SystemObjectsClient(IDirectWebServiceClient service)
        {
            _service = service;
        }

        public ICollection<SysDbObject> FindAllTables()
        {
            var objects = _service.GetAllRecords()
                .Select(record => new SysDbObject
                {
                    Id = record.GetValue<string>("sys_id"),
                    Name = record.GetValue<string>(NameField),
                    Parent = record.GetValue<string>(SuperClassField)
                });
            // ToList enumerates the whole result into memory at once.
            return objects.ToList();
        }
    }
}
