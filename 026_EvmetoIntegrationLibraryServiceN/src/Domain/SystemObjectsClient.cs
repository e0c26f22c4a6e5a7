/*
 * Lists every table known to the instance by asking the table client for all its records. It
 * projects each record to its sys_id, name and super_class value.
 */
using System.Collections.Generic;
using System.Linq;
using Evmeto.IntegrationLibrary.ServiceNow.Service;

namespace Evmeto.IntegrationLibrary.ServiceNow.Domain
{
    public class SystemObjectsClient : ISystemObjectsClient
    {
        private const string NameField = "name";
        private const string SuperClassField = "super_class";

        private readonly IServiceNowTableClient _service;

        public SystemObjectsClient(IServiceNowTableClient service)
        {
            _service = service;
        }

        /// <summary>
        /// Materializes the full result into a list, so one call holds every table record in
        /// memory.
        /// </summary>
        public ICollection<SysDbObject> FindAllTables()
        {
            return _service.GetAllRecords(false)
                .Select(@record => new SysDbObject
                {
                    Id = @record.GetValue<string>("sys_id"),
                    Name = @record.GetValue<string>(NameField),
                    Parent = @record.GetValue<string>(SuperClassField),
                }).ToList();
        }
    }
}
